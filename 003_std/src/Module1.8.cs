/*
 * Supplies the pointer-level helpers that wrap native sequence and ordered-tree containers for
 * several element types: iterator dereference, distance, equality and stepping; bulk fill and
 * backward copy; tree lower and upper bound searches; and conversions between native and managed
 * values. Each helper works on raw addresses at fixed byte offsets: an iterator keeps its current
 * element or node pointer at offset 4, and a container is read at offsets 8, 16, 20 and 24.
 * Non-const iterator helpers cast to the const form and delegate, so range checks live in one
 * place per element type. Failed checks call _invalid_parameter_noinfo before the access goes
 * ahead. Range objects hold a current iterator at offset 0 and an end iterator at offset 8.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    /// <summary>
    /// Native entry point with no arguments, declared cdecl; every range check in this file calls
    /// it when a test fails.
    /// </summary>
    [DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public extern static void _invalid_parameter_noinfo();

    /// <summary>
    /// Native thiscall entry point taking two ParameterDef pointers; the fill and backward-copy
    /// loops below pass the destination slot first and the source element second.
    /// </summary>
    [DllImport("", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe extern static Ogre.ParameterDef* zel(Ogre.ParameterDef* p0, Ogre.ParameterDef* p1);

    /// <summary>
    /// Native thiscall entry point for Vector3 pairs, called by Vector3Fill and Vector3CopyBackward
    /// with the destination first and the source second.
    /// </summary>
    [DllImport("", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe extern static Ogre.Vector3* zjs(Ogre.Vector3* p0, Ogre.Vector3* p1);

    /// <summary>
    /// Walks the tree from the node read through kjx down to a node whose kkr flag is nonzero,
    /// keeping the last node that the comparer did not rank before the key. The result is the
    /// lower-bound node, or the node stored at offset 24 when no key qualifies, for example on an
    /// empty tree.
    /// </summary>
    internal static unsafe std.vh._Node* StringTreeLowerBoundNode(std.kc* tree, std.dh* _Keyval)
    {
        std.vh._Node* node = *(std.vh._Node**)kjx(tree);
        // The search starts with the node stored at offset 24 as its answer; the const dereference
        // below rejects an iterator that holds this same node.
        std.vh._Node* bound = *(std.vh._Node**)((nint)tree + 24);
        // A zero flag marks a real node; the walk stops at the first node whose flag is nonzero.
        while (*kkr(node) == 0)
        {
            // The comparer sits at offset 8 of the tree. When gkm returns true for (node key,
            // search key), the node cannot be the bound and the walk goes on through the kkn link.
            if (gkm((std.ax*)((nint)tree + 8), StringTreeNodeKey(node), _Keyval))
            {
                node = *(std.vh._Node**)kkn(node);
            }
            else
            {
                // This node is a candidate. The walk keeps searching through the kkq link for an
                // earlier node that also qualifies.
                bound = node;
                node = *(std.vh._Node**)kkq(node);
            }
        }
        return bound;
    }

    /// <summary>
    /// Wraps the node from StringTreeLowerBoundNode into the caller-supplied iterator using haa,
    /// with the tree as owner, and returns that same iterator pointer.
    /// </summary>
    internal static unsafe std.kc.iterator* StringTreeLowerBound(std.kc* tree, std.kc.iterator* result, std.dh* _Keyval)
    {
        haa(result, StringTreeLowerBoundNode(tree, _Keyval), tree);
        return result;
    }

    /// <summary>
    /// The key sits at the start of the stored value, so a plain cast gives its address without
    /// copying.
    /// </summary>
    internal static unsafe std.dh* StringTreeKey(std.agc* _Val)
    {
        return (std.dh*)_Val;
    }

    /// <summary>
    /// Reads the value inside a node through kgw and returns the address of its key.
    /// </summary>
    internal static unsafe std.dh* StringTreeNodeKey(std.vh._Node* _Pnode)
    {
        return StringTreeKey(kgw(_Pnode));
    }

    /// <summary>
    /// Returns the constant in maxSize. The ternary only substitutes 1 when that constant is zero,
    /// so here the constant itself is returned. The allocator argument is not read.
    /// </summary>
    internal static unsafe uint StringTreeAllocatorMaxSize(std.wp* allocator)
    {
        uint maxSize = 51130563u;
        return 0u < maxSize ? maxSize : 1u;
    }

    /// <summary>
    /// Passes the allocator at offset 20 of the tree to the allocator limit.
    /// </summary>
    internal static unsafe uint StringTreeMaxSize(std.kc* tree)
    {
        return StringTreeAllocatorMaxSize((std.wp*)((nint)tree + 20));
    }

    /// <summary>
    /// Returns the value stored in the node the iterator points at. Two checks run first, and each
    /// calls _invalid_parameter_noinfo on failure: gis must accept the iterator, and the iterator
    /// must not hold the end node.
    /// </summary>
    internal static unsafe std.agc* StringTreeConstIteratorDereference(std.kc.const_iterator* iterator)
    {
        if (!gis((std._Iterator_base_aux*)iterator))
        {
            _invalid_parameter_noinfo();
        }
        // Compares the node at iterator offset 4 with the word at offset 24 of the container
        // returned by gir. This is the same slot the bound search starts from, so a failed
        // lower-bound result is caught here.
        if (*(int*)((nint)iterator + 4) == *(int*)((nint)gir((std._Iterator_base_aux*)iterator) + 24))
        {
            _invalid_parameter_noinfo();
        }
        return kgw(*(std.vh._Node**)((nint)iterator + 4));
    }

    /// <summary>
    /// Shares the const iterator's layout and checks, so it only casts and delegates.
    /// </summary>
    internal static unsafe std.agc* StringTreeIteratorDereference(std.kc.iterator* iterator)
    {
        return StringTreeConstIteratorDereference((std.kc.const_iterator*)iterator);
    }

    /// <summary>
    /// Arrow access returns the same value address as dereference.
    /// </summary>
    internal static unsafe std.agc* StringTreeIteratorArrow(std.kc.iterator* iterator)
    {
        return StringTreeIteratorDereference(iterator);
    }

    /// <summary>
    /// Returns the ParameterDef pointer held at iterator offset 4 after two checks: gis must accept
    /// the iterator, and the pointer must lie below the bound read from the container.
    /// </summary>
    internal static unsafe Ogre.ParameterDef* ParameterDefIteratorDereference(std.av* iterator)
    {
        if (!gis((std._Iterator_base_aux*)iterator))
        {
            _invalid_parameter_noinfo();
        }
        // Unsigned compare against the word at offset 16 of the container from gir, so a pointer
        // equal to or past that bound is rejected.
        if ((uint)(*(int*)((nint)iterator + 4)) >= (uint)(*(int*)((nint)gir((std._Iterator_base_aux*)iterator) + 16)))
        {
            _invalid_parameter_noinfo();
        }
        return *(Ogre.ParameterDef**)((nint)iterator + 4);
    }

    /// <summary>
    /// Both iterators must pass gis and gip, which receives the pair, before the distance is taken.
    /// </summary>
    internal static unsafe int ParameterDefIteratorDifference(std.av* iterator, std.av* _Right)
    {
        if (!gis((std._Iterator_base_aux*)iterator) || !gip((std._Iterator_base_aux*)iterator, (std._Iterator_base_aux*)_Right))
        {
            _invalid_parameter_noinfo();
        }
        // ParameterDef elements are 60 bytes apart, so the byte gap divided by 60 gives the
        // element count. Two pointers 180 bytes apart give 3; a right operand ahead of this
        // iterator gives a negative count.
        return (*(int*)((nint)iterator + 4) - *(int*)((nint)_Right + 4)) / 60;
    }

    /// <summary>
    /// Hands the fill to yig with the allocator at vector offset 8, then returns the address just
    /// past the last filled slot.
    /// </summary>
    internal static unsafe Ogre.ParameterDef* ParameterDefUninitializedFill(std.jz* vector, Ogre.ParameterDef* _Ptr, uint _Count, Ogre.ParameterDef* _Val)
    {
        yig(_Ptr, _Count, _Val, (std.aey*)((nint)vector + 8));
        // _Count elements of 60 bytes each. For _Count = 3 the result is _Ptr + 180; with _Count =
        // 0 it is _Ptr itself.
        return (Ogre.ParameterDef*)((nint)_Ptr + (int)(_Count * 60u));
    }

    /// <summary>
    /// Passes the source range, destination and allocator at vector offset 8 to yii and returns its
    /// result unchanged.
    /// </summary>
    internal static unsafe Ogre.ParameterDef* ParameterDefUninitializedMove(std.jz* vector, Ogre.ParameterDef* _First, Ogre.ParameterDef* _Last, Ogre.ParameterDef* _Ptr)
    {
        return yii(_First, _Last, _Ptr, (std.aey*)((nint)vector + 8));
    }

    /// <summary>
    /// Copies [_First, _Last) so that it ends just before _Dest, taking elements from the back, and
    /// returns the new start of the destination block.
    /// </summary>
    internal static unsafe Ogre.ParameterDef* ParameterDefCopyBackward(Ogre.ParameterDef* _First, Ogre.ParameterDef* _Last, Ogre.ParameterDef* _Dest, std.forward_iterator_tag iteratorCategory, std._Nonscalar_ptr_iterator_tag pointerCategory, std._Range_checked_iterator_tag rangeChecked)
    {
        // Going from the last element to the first lets the source and destination overlap when
        // the destination sits later in memory: each source element is read before an earlier copy
        // overwrites it. For two elements, _Last and _Dest each step back 60 bytes twice, and the
        // returned _Dest is 120 bytes below its start.
        while (_First != _Last)
        {
            _Last = (Ogre.ParameterDef*)((nint)_Last - 60);
            _Dest = (Ogre.ParameterDef*)((nint)_Dest - 60);
            zel(_Dest, _Last);
        }
        return _Dest;
    }

    /// <summary>
    /// Writes _Val into every 60-byte slot from _First up to, but not including, _Last. The loop
    /// does nothing when the range is empty, and _Last must be reachable in 60-byte steps or the
    /// loop never ends.
    /// </summary>
    internal static unsafe void ParameterDefFill(Ogre.ParameterDef* _First, Ogre.ParameterDef* _Last, Ogre.ParameterDef* _Val)
    {
        while (_First != _Last)
        {
            zel(_First, _Val);
            _First = (Ogre.ParameterDef*)((nint)_First + 60);
        }
    }

    /// <summary>
    /// Builds the managed wrapper around the given native object and hands both to gwd.
    /// </summary>
    internal static unsafe void CreateSubEntity(CLRObject* pClrObj)
    {
        gwd(pClrObj, new Mogre.SubEntity(pClrObj));
    }

    /// <summary>
    /// Forwards the count-and-value assignment to yjg.
    /// </summary>
    internal static unsafe void Vector3VectorAssign(std.byg* vector, uint _Count, Ogre.Vector3* _Val)
    {
        yjg(vector, _Count, _Val);
    }

    /// <summary>
    /// Forwards the insertion at _Where, taken by value, to yjh.
    /// </summary>
    internal static unsafe void Vector3VectorInsert(std.byg* vector, std.byh _Where, uint _Count, Ogre.Vector3* _Val)
    {
        yjh(vector, _Where, _Count, _Val);
    }

    /// <summary>
    /// Returns true while the iterator at the start of the sequence object and the one 8 bytes
    /// later differ, as irx reports them.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SequenceHasMoreElements(Ogre.byf* sequence)
    {
        return irx((std.ea.const_iterator*)sequence, (std.ea.const_iterator*)((nint)sequence + 8));
    }

    /// <summary>
    /// Casts to the const iterator, which holds the checks.
    /// </summary>
    internal static unsafe Ogre.Vector3* Vector3IteratorDereference(std.byi* iterator)
    {
        return Vector3ConstIteratorDereference((std.byh*)iterator);
    }

    /// <summary>
    /// Same two checks as the ParameterDef dereference. The first rejects an iterator that gis
    /// refuses; the second rejects a pointer at or past the bound at offset 16 of the container
    /// from gir.
    /// </summary>
    internal static unsafe Ogre.Vector3* Vector3ConstIteratorDereference(std.byh* iterator)
    {
        if (!gis((std._Iterator_base_aux*)iterator))
        {
            _invalid_parameter_noinfo();
        }
        if ((uint)(*(int*)((nint)iterator + 4)) >= (uint)(*(int*)((nint)gir((std._Iterator_base_aux*)iterator) + 16)))
        {
            _invalid_parameter_noinfo();
        }
        return *(Ogre.Vector3**)((nint)iterator + 4);
    }

    /// <summary>
    /// Fills through yjs with the allocator at vector offset 8, then returns _Ptr advanced by
    /// _Count × 12 bytes. For example, 4 elements end 48 bytes past _Ptr.
    /// </summary>
    internal static unsafe Ogre.Vector3* Vector3UninitializedFill(std.byg* vector, Ogre.Vector3* _Ptr, uint _Count, Ogre.Vector3* _Val)
    {
        yjs(_Ptr, _Count, _Val, (std.byo*)((nint)vector + 8));
        return (Ogre.Vector3*)((nint)_Ptr + (int)(_Count * 12u));
    }

    /// <summary>
    /// Checks both iterators, then divides the byte gap by the 12-byte Vector3 stride. A 36-byte
    /// gap yields 3.
    /// </summary>
    internal static unsafe int Vector3IteratorDifference(std.byh* iterator, std.byh* _Right)
    {
        if (!gis((std._Iterator_base_aux*)iterator) || !gip((std._Iterator_base_aux*)iterator, (std._Iterator_base_aux*)_Right))
        {
            _invalid_parameter_noinfo();
        }
        return (*(int*)((nint)iterator + 4) - *(int*)((nint)_Right + 4)) / 12;
    }

    /// <summary>
    /// Subtraction is expressed as adding the negated offset through syo.
    /// </summary>
    internal static unsafe std.byi* Vector3IteratorSubtractAssign(std.byi* iterator, int _Off)
    {
        return syo(iterator, -_Off);
    }

    /// <summary>
    /// Same negation, forwarded to szg for the const iterator.
    /// </summary>
    internal static unsafe std.byh* Vector3ConstIteratorSubtractAssign(std.byh* iterator, int _Off)
    {
        return szg(iterator, -_Off);
    }

    /// <summary>
    /// Forwards the move to yjt with the allocator at vector offset 8 and returns the end pointer
    /// yjs... that yjt gives back.
    /// </summary>
    internal static unsafe Ogre.Vector3* Vector3UninitializedMove(std.byg* vector, Ogre.Vector3* _First, Ogre.Vector3* _Last, Ogre.Vector3* _Ptr)
    {
        return yjt(_First, _Last, _Ptr, (std.byo*)((nint)vector + 8));
    }

    /// <summary>
    /// Writes _Val into each 12-byte slot of [_First, _Last) through zjs.
    /// </summary>
    internal static unsafe void Vector3Fill(Ogre.Vector3* _First, Ogre.Vector3* _Last, Ogre.Vector3* _Val)
    {
        while (_First != _Last)
        {
            zjs(_First, _Val);
            _First = (Ogre.Vector3*)((nint)_First + 12);
        }
    }

    /// <summary>
    /// Backward copy with a 12-byte stride, using the same ordering as the ParameterDef version so
    /// that a destination lying later in memory may overlap the source.
    /// </summary>
    internal static unsafe Ogre.Vector3* Vector3CopyBackward(Ogre.Vector3* _First, Ogre.Vector3* _Last, Ogre.Vector3* _Dest, std.forward_iterator_tag iteratorCategory, std._Nonscalar_ptr_iterator_tag pointerCategory, std._Range_checked_iterator_tag rangeChecked)
    {
        while (_First != _Last)
        {
            _Last = (Ogre.Vector3*)((nint)_Last - 12);
            _Dest = (Ogre.Vector3*)((nint)_Dest - 12);
            zjs(_Dest, _Last);
        }
        return _Dest;
    }

    /// <summary>
    /// Constructs the managed wrapper for the native object and hands both to gwd.
    /// </summary>
    internal static unsafe void CreateTagPoint(CLRObject* pClrObj)
    {
        gwd(pClrObj, new Mogre.TagPoint(pClrObj));
    }

    /// <summary>
    /// Forwards assignment of _Count copies of _Val to yld.
    /// </summary>
    internal static unsafe void GpuVendorRuleVectorAssign(std.anf* vector, uint _Count, Ogre.Technique.GPUVendorRule* _Val)
    {
        yld(vector, _Count, _Val);
    }

    internal static unsafe void GpuVendorRuleVectorInsert(std.anf* vector, std.anj _Where, uint _Count, Ogre.Technique.GPUVendorRule* _Val)
    {
        yle(vector, _Where, _Count, _Val);
    }

    /// <summary>
    /// Forwards assignment of _Count copies of _Val to ylh.
    /// </summary>
    internal static unsafe void GpuDeviceNameRuleVectorAssign(std.anh* vector, uint _Count, Ogre.Technique.GPUDeviceNameRule* _Val)
    {
        ylh(vector, _Count, _Val);
    }

    internal static unsafe void GpuDeviceNameRuleVectorInsert(std.anh* vector, std.ank _Where, uint _Count, Ogre.Technique.GPUDeviceNameRule* _Val)
    {
        yli(vector, _Where, _Count, _Val);
    }

    /// <summary>
    /// Delegates to the const dereference, which holds the checks.
    /// </summary>
    internal static unsafe Ogre.Technique.GPUVendorRule* GpuVendorRuleIteratorDereference(std.ang* iterator)
    {
        return GpuVendorRuleConstIteratorDereference((std.anj*)iterator);
    }

    /// <summary>
    /// Checks the iterator with gis, then bounds its pointer by the word at offset 16 of the
    /// container from gir, before returning it.
    /// </summary>
    internal static unsafe Ogre.Technique.GPUVendorRule* GpuVendorRuleConstIteratorDereference(std.anj* iterator)
    {
        if (!gis((std._Iterator_base_aux*)iterator))
        {
            _invalid_parameter_noinfo();
        }
        if ((uint)(*(int*)((nint)iterator + 4)) >= (uint)(*(int*)((nint)gir((std._Iterator_base_aux*)iterator) + 16)))
        {
            _invalid_parameter_noinfo();
        }
        return *(Ogre.Technique.GPUVendorRule**)((nint)iterator + 4);
    }

    internal static unsafe Ogre.Technique.GPUDeviceNameRule* GpuDeviceNameRuleIteratorDereference(std.ani* iterator)
    {
        return GpuDeviceNameRuleConstIteratorDereference((std.ank*)iterator);
    }

    /// <summary>
    /// Same checks as the vendor-rule dereference, applied to device-name rule iterators.
    /// </summary>
    internal static unsafe Ogre.Technique.GPUDeviceNameRule* GpuDeviceNameRuleConstIteratorDereference(std.ank* iterator)
    {
        if (!gis((std._Iterator_base_aux*)iterator))
        {
            _invalid_parameter_noinfo();
        }
        if ((uint)(*(int*)((nint)iterator + 4)) >= (uint)(*(int*)((nint)gir((std._Iterator_base_aux*)iterator) + 16)))
        {
            _invalid_parameter_noinfo();
        }
        return *(Ogre.Technique.GPUDeviceNameRule**)((nint)iterator + 4);
    }

    /// <summary>
    /// The range holds the current iterator at offset 0 and the end iterator at offset 8. It has
    /// more elements while they are not equal, which also runs the equality checks.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool PassIteratorHasMoreElements(Ogre.anm* range)
    {
        return PassIteratorNotEqual((std.cwy*)range, (std.cwy*)((nint)range + 8));
    }

    /// <summary>
    /// Compares the two iterators of the range, at offsets 0 and 8, through mgy.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorRangeHasMoreElements(Ogre.ano* range)
    {
        return mgy((std.ane*)range, (std.ane*)((nint)range + 8));
    }

    /// <summary>
    /// Compares the range's current and end vendor-rule iterators through mha.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GpuVendorRuleIteratorHasMoreElements(Ogre.anq* range)
    {
        return mha((std.anj*)range, (std.anj*)((nint)range + 8));
    }

    /// <summary>
    /// Compares the range's current and end device-name rule iterators through mhc.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GpuDeviceNameRuleIteratorHasMoreElements(Ogre.ans* range)
    {
        return mhc((std.ank*)range, (std.ank*)((nint)range + 8));
    }

    /// <summary>
    /// Fills through ymi and returns _Ptr + _Count × 12. A vendor rule occupies 12 bytes in this
    /// layout.
    /// </summary>
    internal static unsafe Ogre.Technique.GPUVendorRule* GpuVendorRuleUninitializedFill(std.anf* vector, Ogre.Technique.GPUVendorRule* _Ptr, uint _Count, Ogre.Technique.GPUVendorRule* _Val)
    {
        ymi(_Ptr, _Count, _Val, (std.aqv*)((nint)vector + 8));
        return (Ogre.Technique.GPUVendorRule*)((nint)_Ptr + (int)(_Count * 12u));
    }

    /// <summary>
    /// Device-name rules occupy 40 bytes, so 2 elements end 80 bytes past _Ptr.
    /// </summary>
    internal static unsafe Ogre.Technique.GPUDeviceNameRule* GpuDeviceNameRuleUninitializedFill(std.anh* vector, Ogre.Technique.GPUDeviceNameRule* _Ptr, uint _Count, Ogre.Technique.GPUDeviceNameRule* _Val)
    {
        ymm(_Ptr, _Count, _Val, (std.aqz*)((nint)vector + 8));
        return (Ogre.Technique.GPUDeviceNameRule*)((nint)_Ptr + (int)(_Count * 40u));
    }

    /// <summary>
    /// After gis and gip accept the pair, divides the byte gap by 12.
    /// </summary>
    internal static unsafe int GpuVendorRuleIteratorDifference(std.anj* iterator, std.anj* _Right)
    {
        if (!gis((std._Iterator_base_aux*)iterator) || !gip((std._Iterator_base_aux*)iterator, (std._Iterator_base_aux*)_Right))
        {
            _invalid_parameter_noinfo();
        }
        return (*(int*)((nint)iterator + 4) - *(int*)((nint)_Right + 4)) / 12;
    }

    /// <summary>
    /// After the checks, divides the byte gap by the 40-byte device-name rule stride. A 120-byte
    /// gap yields 3.
    /// </summary>
    internal static unsafe int GpuDeviceNameRuleIteratorDifference(std.ank* iterator, std.ank* _Right)
    {
        if (!gis((std._Iterator_base_aux*)iterator) || !gip((std._Iterator_base_aux*)iterator, (std._Iterator_base_aux*)_Right))
        {
            _invalid_parameter_noinfo();
        }
        return (*(int*)((nint)iterator + 4) - *(int*)((nint)_Right + 4)) / 40;
    }

    /// <summary>
    /// Returns the address of a Pass pointer slot; the const variant performs the checks.
    /// </summary>
    internal static unsafe Ogre.Pass** PassIteratorDereference(std.cwx* iterator)
    {
        return PassConstIteratorDereference((std.cwy*)iterator);
    }

    /// <summary>
    /// Negation of PassIteratorEqual, so the same checks apply.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool PassIteratorNotEqual(std.cwy* iterator, std.cwy* _Right)
    {
        return !PassIteratorEqual(iterator, _Right);
    }

    /// <summary>
    /// Moves back by adding -_Off through mgz.
    /// </summary>
    internal static unsafe std.ang* GpuVendorRuleIteratorSubtractAssign(std.ang* iterator, int _Off)
    {
        return mgz(iterator, -_Off);
    }

    internal static unsafe std.anj* GpuVendorRuleConstIteratorSubtractAssign(std.anj* iterator, int _Off)
    {
        return mnq(iterator, -_Off);
    }

    internal static unsafe std.ani* GpuDeviceNameRuleIteratorSubtractAssign(std.ani* iterator, int _Off)
    {
        return mhb(iterator, -_Off);
    }

    internal static unsafe std.ank* GpuDeviceNameRuleConstIteratorSubtractAssign(std.ank* iterator, int _Off)
    {
        return mnr(iterator, -_Off);
    }

    /// <summary>
    /// Advances through the const increment and returns the original, non-const iterator pointer so
    /// that calls can be chained.
    /// </summary>
    internal static unsafe std.cwx* PassIteratorIncrement(std.cwx* iterator)
    {
        PassConstIteratorIncrement((std.cwy*)iterator);
        return iterator;
    }

    /// <summary>
    /// Each element is a Pass pointer. The check rejects a slot at or past the bound at container
    /// offset 16 before the slot address is returned.
    /// </summary>
    internal static unsafe Ogre.Pass** PassConstIteratorDereference(std.cwy* iterator)
    {
        if (!gis((std._Iterator_base_aux*)iterator))
        {
            _invalid_parameter_noinfo();
        }
        if ((uint)(*(int*)((nint)iterator + 4)) >= (uint)(*(int*)((nint)gir((std._Iterator_base_aux*)iterator) + 16)))
        {
            _invalid_parameter_noinfo();
        }
        return *(Ogre.Pass***)((nint)iterator + 4);
    }

    /// <summary>
    /// Both iterators must pass gis and gip. Equality is then decided only by the stored pointer at
    /// offset 4.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool PassIteratorEqual(std.cwy* iterator, std.cwy* _Right)
    {
        if (!gis((std._Iterator_base_aux*)iterator) || !gip((std._Iterator_base_aux*)iterator, (std._Iterator_base_aux*)_Right))
        {
            _invalid_parameter_noinfo();
        }
        return *(int*)((nint)iterator + 4) == *(int*)((nint)_Right + 4);
    }

    /// <summary>
    /// Steps the stored pointer forward by one 4-byte Pass pointer slot.
    /// </summary>
    internal static unsafe std.cwy* PassConstIteratorIncrement(std.cwy* iterator)
    {
        if (!gis((std._Iterator_base_aux*)iterator))
        {
            _invalid_parameter_noinfo();
        }
        // Incrementing from a slot at or past the bound at offset 16 is refused, so the range end
        // cannot be stepped over.
        if ((uint)(*(int*)((nint)iterator + 4)) >= (uint)(*(int*)((nint)gir((std._Iterator_base_aux*)iterator) + 16)))
        {
            _invalid_parameter_noinfo();
        }
        *(int*)((nint)iterator + 4) += 4;
        return iterator;
    }

    /// <summary>
    /// Converts through the explicit operator that the managed rule type defines from a native
    /// pointer.
    /// </summary>
    internal static unsafe Mogre.Technique.GPUVendorRule ToManagedGpuVendorRule(Ogre.Technique.GPUVendorRule* value)
    {
        return (Mogre.Technique.GPUVendorRule)value;
    }

    /// <summary>
    /// Same explicit conversion, for device-name rules.
    /// </summary>
    internal static unsafe Mogre.Technique.GPUDeviceNameRule ToManagedGpuDeviceNameRule(Ogre.Technique.GPUDeviceNameRule* value)
    {
        return (Mogre.Technique.GPUDeviceNameRule)value;
    }

    /// <summary>
    /// Forwards the move to ymn with the allocator at vector offset 8.
    /// </summary>
    internal static unsafe Ogre.Technique.GPUVendorRule* GpuVendorRuleUninitializedMove(std.anf* vector, Ogre.Technique.GPUVendorRule* _First, Ogre.Technique.GPUVendorRule* _Last, Ogre.Technique.GPUVendorRule* _Ptr)
    {
        return ymn(_First, _Last, _Ptr, (std.aqv*)((nint)vector + 8));
    }

    /// <summary>
    /// Forwards the move to ymr with the allocator at vector offset 8.
    /// </summary>
    internal static unsafe Ogre.Technique.GPUDeviceNameRule* GpuDeviceNameRuleUninitializedMove(std.anh* vector, Ogre.Technique.GPUDeviceNameRule* _First, Ogre.Technique.GPUDeviceNameRule* _Last, Ogre.Technique.GPUDeviceNameRule* _Ptr)
    {
        return ymr(_First, _Last, _Ptr, (std.aqz*)((nint)vector + 8));
    }

    /// <summary>
    /// Assigns _Val to each 40-byte slot of [_First, _Last) through ngf.
    /// </summary>
    internal static unsafe void GpuDeviceNameRuleFill(Ogre.Technique.GPUDeviceNameRule* _First, Ogre.Technique.GPUDeviceNameRule* _Last, Ogre.Technique.GPUDeviceNameRule* _Val)
    {
        while (_First != _Last)
        {
            ngf(_First, _Val);
            _First = (Ogre.Technique.GPUDeviceNameRule*)((nint)_First + 40);
        }
    }

    /// <summary>
    /// Backward copy with a 40-byte stride, assigning through ngf with the destination first and
    /// the source second.
    /// </summary>
    internal static unsafe Ogre.Technique.GPUDeviceNameRule* GpuDeviceNameRuleCopyBackward(Ogre.Technique.GPUDeviceNameRule* _First, Ogre.Technique.GPUDeviceNameRule* _Last, Ogre.Technique.GPUDeviceNameRule* _Dest, std.forward_iterator_tag iteratorCategory, std._Nonscalar_ptr_iterator_tag pointerCategory, std._Range_checked_iterator_tag rangeChecked)
    {
        while (_First != _Last)
        {
            _Last = (Ogre.Technique.GPUDeviceNameRule*)((nint)_Last - 40);
            _Dest = (Ogre.Technique.GPUDeviceNameRule*)((nint)_Dest - 40);
            ngf(_Dest, _Last);
        }
        return _Dest;
    }

    /// <summary>
    /// Wraps the native object in a managed overlay element and registers both through gwd.
    /// </summary>
    internal static unsafe void CreateTextAreaOverlayElement(CLRObject* pClrObj)
    {
        gwd(pClrObj, new Mogre.TextAreaOverlayElement(pClrObj));
    }

    /// <summary>
    /// Wraps the native object in a managed texture and registers both through gwd.
    /// </summary>
    internal static unsafe void CreateTexture(CLRObject* pClrObj)
    {
        gwd(pClrObj, new Mogre.Texture(pClrObj));
    }

    /// <summary>
    /// Delegates the hinted insert to ynl, which writes into result, then returns result.
    /// </summary>
    internal static unsafe std.amw.iterator* TextureEffectMapInsert(std.amv* map, std.amw.iterator* result, std.amw.const_iterator _Where, std.ayw* _Val)
    {
        ynl((std.amw*)map, result, _Where, _Val);
        return result;
    }

    /// <summary>
    /// The iterator and const_iterator overloads share TextureEffectMapLowerBoundNode and differ
    /// only in the wrapping call, lno or lnr.
    /// </summary>
    internal static unsafe std.amw.iterator* TextureEffectMapLowerBound(std.amw* map, std.amw.iterator* result, Ogre.TextureUnitState.TextureEffectType* _Keyval)
    {
        lno(result, TextureEffectMapLowerBoundNode(map, _Keyval), map);
        return result;
    }

    internal static unsafe std.amw.const_iterator* TextureEffectMapLowerBound(std.amw* map, std.amw.const_iterator* result, Ogre.TextureUnitState.TextureEffectType* _Keyval)
    {
        lnr(result, TextureEffectMapLowerBoundNode(map, _Keyval), map);
        return result;
    }

    /// <summary>
    /// Wraps the first node whose key is greater than _Keyval, or the node at map offset 24 when no
    /// key is greater.
    /// </summary>
    internal static unsafe std.amw.iterator* TextureEffectMapUpperBound(std.amw* map, std.amw.iterator* result, Ogre.TextureUnitState.TextureEffectType* _Keyval)
    {
        lno(result, TextureEffectMapUpperBoundNode(map, _Keyval), map);
        return result;
    }

    internal static unsafe std.amw.const_iterator* TextureEffectMapUpperBound(std.amw* map, std.amw.const_iterator* result, Ogre.TextureUnitState.TextureEffectType* _Keyval)
    {
        lnr(result, TextureEffectMapUpperBoundNode(map, _Keyval), map);
        return result;
    }

    /// <summary>
    /// Both equal-range overloads hand the work to ynm with their own result pair type.
    /// </summary>
    internal static unsafe std.cxc* TextureEffectMapEqualRange(std.amw* map, std.cxc* result, Ogre.TextureUnitState.TextureEffectType* _Keyval)
    {
        ynm(map, result, _Keyval);
        return result;
    }

    internal static unsafe std.cxd* TextureEffectMapEqualRange(std.amw* map, std.cxd* result, Ogre.TextureUnitState.TextureEffectType* _Keyval)
    {
        ynm(map, result, _Keyval);
        return result;
    }

    /// <summary>
    /// Arrow access returns the same pair address as dereference.
    /// </summary>
    internal static unsafe std.ayw* TextureEffectMapIteratorArrow(std.amw.iterator* iterator)
    {
        return TextureEffectMapIteratorDereference(iterator);
    }

    internal static unsafe std.ayw* TextureEffectMapConstIteratorArrow(std.amw.const_iterator* iterator)
    {
        return TextureEffectMapConstIteratorDereference(iterator);
    }

    /// <summary>
    /// Gets the stored pair through moy and returns the address of its key, which is the pair's
    /// first field.
    /// </summary>
    internal static unsafe Ogre.TextureUnitState.TextureEffectType* TextureEffectMapNodeKey(std.aud._Node* _Pnode)
    {
        return TextureEffectMapKey(moy(_Pnode));
    }

    /// <summary>
    /// Same walk as the string-tree search, with TextureEffectTypeLess as the comparison. Searching
    /// for 3 among keys 1, 3 and 5: node 3 is not less than 3, so it becomes the bound and the walk
    /// turns to lzq; node 1 is less, so the walk turns to lzs and then stops at a flagged node,
    /// returning 3.
    /// </summary>
    internal static unsafe std.aud._Node* TextureEffectMapLowerBoundNode(std.amw* map, Ogre.TextureUnitState.TextureEffectType* _Keyval)
    {
        std.aud._Node* node = *(std.aud._Node**)mac(map);
        std.aud._Node* bound = *(std.aud._Node**)((nint)map + 24);
        // The walk runs while the flag byte read through lzp is zero.
        while (*lzp(node) == 0)
        {
            // A node key smaller than the search key sends the walk down lzs without recording the
            // node.
            if (TextureEffectTypeLess((std.aof*)((nint)map + 8), TextureEffectMapNodeKey(node), _Keyval))
            {
                node = *(std.aud._Node**)lzs(node);
            }
            else
            {
                // A key not smaller than the search key makes this node the best lower bound found
                // so far.
                bound = node;
                node = *(std.aud._Node**)lzq(node);
            }
        }
        return bound;
    }

    /// <summary>
    /// Finds the first node whose key is strictly greater than _Keyval. Searching for 3 among keys
    /// 1, 3 and 5: node 3 is not greater, so the walk goes down lzs; node 5 is greater and becomes
    /// the bound, so 5 is returned. If no key is greater, the node at offset 24 is returned.
    /// </summary>
    internal static unsafe std.aud._Node* TextureEffectMapUpperBoundNode(std.amw* map, Ogre.TextureUnitState.TextureEffectType* _Keyval)
    {
        std.aud._Node* node = *(std.aud._Node**)mac(map);
        std.aud._Node* bound = *(std.aud._Node**)((nint)map + 24);
        while (*lzp(node) == 0)
        {
            // The arguments are swapped relative to the lower bound: the test asks whether the
            // search key sorts before the node key.
            if (TextureEffectTypeLess((std.aof*)((nint)map + 8), _Keyval, TextureEffectMapNodeKey(node)))
            {
                bound = node;
                node = *(std.aud._Node**)lzq(node);
            }
            else
            {
                node = *(std.aud._Node**)lzs(node);
            }
        }
        return bound;
    }

    /// <summary>
    /// Orders keys by their underlying int values; the comparer argument is not read.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TextureEffectTypeLess(std.aof* comparer, Ogre.TextureUnitState.TextureEffectType* _Left, Ogre.TextureUnitState.TextureEffectType* _Right)
    {
        return *(int*)_Left < *(int*)_Right;
    }

    internal static unsafe std.ayw* TextureEffectMapIteratorDereference(std.amw.iterator* iterator)
    {
        return TextureEffectMapConstIteratorDereference((std.amw.const_iterator*)iterator);
    }

    /// <summary>
    /// Refuses an iterator that gis rejects, and one that holds the node at container offset 24,
    /// before returning the pair stored in the node.
    /// </summary>
    internal static unsafe std.ayw* TextureEffectMapConstIteratorDereference(std.amw.const_iterator* iterator)
    {
        if (!gis((std._Iterator_base_aux*)iterator))
        {
            _invalid_parameter_noinfo();
        }
        if (*(int*)((nint)iterator + 4) == *(int*)((nint)gir((std._Iterator_base_aux*)iterator) + 24))
        {
            _invalid_parameter_noinfo();
        }
        return moy(*(std.aud._Node**)((nint)iterator + 4));
    }

    /// <summary>
    /// The key is the first field of the pair, so only the pointer type changes.
    /// </summary>
    internal static unsafe Ogre.TextureUnitState.TextureEffectType* TextureEffectMapKey(std.ayw* _Val)
    {
        return (Ogre.TextureUnitState.TextureEffectType*)_Val;
    }

    /// <summary>
    /// Reads the allocator at map offset 20 and returns its fixed limit.
    /// </summary>
    internal static unsafe uint TextureEffectMapMaxSize(std.amw* map)
    {
        return TextureEffectMapAllocatorMaxSize((std.avs*)((nint)map + 20));
    }

    /// <summary>
    /// Returns the constant in maxSize; the fallback to 1 applies only when that constant is zero.
    /// </summary>
    internal static unsafe uint TextureEffectMapAllocatorMaxSize(std.avs* allocator)
    {
        uint maxSize = 89478485u;
        return 0u < maxSize ? maxSize : 1u;
    }

    /// <summary>
    /// Reads the native enum as an int and casts it to the managed enum, so both enums must share
    /// numeric values.
    /// </summary>
    internal static unsafe Mogre.TextureUnitState.TextureEffectType ToManagedTextureEffectType(Ogre.TextureUnitState.TextureEffectType* value)
    {
        return (Mogre.TextureUnitState.TextureEffectType)(*(int*)value);
    }

    /// <summary>
    /// Relies on an implicit conversion from the native pointer to the managed pointer wrapper.
    /// </summary>
    internal static unsafe Mogre.TextureUnitState.TextureEffect_NativePtr ToManagedTextureEffect(Ogre.TextureUnitState.TextureEffect* value)
    {
        Mogre.TextureUnitState.TextureEffect_NativePtr effect = value;
        return effect;
    }

    /// <summary>
    /// Numeric cast; member values must match between the two enums.
    /// </summary>
    internal static Ogre.TextureUnitState.TextureEffectType ToNativeTextureEffectType(Mogre.TextureUnitState.TextureEffectType value)
    {
        return (Ogre.TextureUnitState.TextureEffectType)value;
    }

    /// <summary>
    /// Returns the caller-supplied tag pointer unchanged.
    /// </summary>
    internal static unsafe std.bidirectional_iterator_tag* TextureEffectMapIteratorCategory(std.bidirectional_iterator_tag* category, std.amw.iterator* iterator)
    {
        return category;
    }

    internal static unsafe std.bidirectional_iterator_tag* TextureEffectMapConstIteratorCategory(std.bidirectional_iterator_tag* category, std.amw.const_iterator* iterator)
    {
        return category;
    }

    /// <summary>
    /// Wraps the native program in its managed type and registers both through gwd.
    /// </summary>
    internal static unsafe void CreateUnifiedHighLevelGpuProgram(CLRObject* pClrObj)
    {
        gwd(pClrObj, new Mogre.UnifiedHighLevelGpuProgram(pClrObj));
    }

    /// <summary>
    /// Forwards to ypd.
    /// </summary>
    internal static unsafe void HardwareAnimationDataVectorAssign(std.lj* vector, uint _Count, Ogre.VertexData.HardwareAnimationData* _Val)
    {
        ypd(vector, _Count, _Val);
    }

    internal static unsafe void HardwareAnimationDataVectorInsert(std.lj* vector, std.lm _Where, uint _Count, Ogre.VertexData.HardwareAnimationData* _Val)
    {
        ype(vector, _Where, _Count, _Val);
    }

    /// <summary>
    /// Delegates to the const dereference, which holds the checks.
    /// </summary>
    internal static unsafe Ogre.VertexData.HardwareAnimationData* HardwareAnimationDataIteratorDereference(std.lk* iterator)
    {
        return HardwareAnimationDataConstIteratorDereference((std.lm*)iterator);
    }

    internal static unsafe Ogre.VertexData.HardwareAnimationData* HardwareAnimationDataConstIteratorDereference(std.lm* iterator)
    {
        if (!gis((std._Iterator_base_aux*)iterator))
        {
            _invalid_parameter_noinfo();
        }
        if ((uint)(*(int*)((nint)iterator + 4)) >= (uint)(*(int*)((nint)gir((std._Iterator_base_aux*)iterator) + 16)))
        {
            _invalid_parameter_noinfo();
        }
        return *(Ogre.VertexData.HardwareAnimationData**)((nint)iterator + 4);
    }

    /// <summary>
    /// Forwards to ypk.
    /// </summary>
    internal static unsafe void UsageVectorAssign(std.ln* vector, uint _Count, Ogre.HardwareBuffer.Usage* _Val)
    {
        ypk(vector, _Count, _Val);
    }

    internal static unsafe void UsageVectorInsert(std.ln* vector, std.lp _Where, uint _Count, Ogre.HardwareBuffer.Usage* _Val)
    {
        ypl(vector, _Where, _Count, _Val);
    }

    internal static unsafe Ogre.HardwareBuffer.Usage* UsageIteratorDereference(std.lo* iterator)
    {
        return UsageConstIteratorDereference((std.lp*)iterator);
    }

    /// <summary>
    /// Checks the iterator with gis and checks its pointer against the bound at container offset
    /// 16, then returns the Usage slot address.
    /// </summary>
    internal static unsafe Ogre.HardwareBuffer.Usage* UsageConstIteratorDereference(std.lp* iterator)
    {
        if (!gis((std._Iterator_base_aux*)iterator))
        {
            _invalid_parameter_noinfo();
        }
        if ((uint)(*(int*)((nint)iterator + 4)) >= (uint)(*(int*)((nint)gir((std._Iterator_base_aux*)iterator) + 16)))
        {
            _invalid_parameter_noinfo();
        }
        return *(Ogre.HardwareBuffer.Usage**)((nint)iterator + 4);
    }

    /// <summary>
    /// Fills through yqc and returns _Ptr + _Count × 8, since each element is 8 bytes.
    /// </summary>
    internal static unsafe Ogre.VertexData.HardwareAnimationData* HardwareAnimationDataUninitializedFill(std.lj* vector, Ogre.VertexData.HardwareAnimationData* _Ptr, uint _Count, Ogre.VertexData.HardwareAnimationData* _Val)
    {
        yqc(_Ptr, _Count, _Val, (std.qj*)((nint)vector + 8));
        return (Ogre.VertexData.HardwareAnimationData*)((nint)_Ptr + (int)(_Count * 8u));
    }

    /// <summary>
    /// Verifies both iterators with gis and gip before computing the distance.
    /// </summary>
    internal static unsafe int HardwareAnimationDataIteratorDifference(std.lm* iterator, std.lm* _Right)
    {
        if (!gis((std._Iterator_base_aux*)iterator) || !gip((std._Iterator_base_aux*)iterator, (std._Iterator_base_aux*)_Right))
        {
            _invalid_parameter_noinfo();
        }
        // Subtraction binds tighter than the shift, so the byte gap is shifted right by 3,
        // dividing it by the 8-byte stride. A 24-byte gap gives 3.
        return *(int*)((nint)iterator + 4) - *(int*)((nint)_Right + 4) >> 3;
    }

    /// <summary>
    /// Fills through yqg and returns _Ptr + _Count × 4 for the 4-byte Usage values.
    /// </summary>
    internal static unsafe Ogre.HardwareBuffer.Usage* UsageUninitializedFill(std.ln* vector, Ogre.HardwareBuffer.Usage* _Ptr, uint _Count, Ogre.HardwareBuffer.Usage* _Val)
    {
        yqg(_Ptr, _Count, _Val, (std.sa*)((nint)vector + 8));
        return (Ogre.HardwareBuffer.Usage*)((nint)_Ptr + (int)(_Count * 4u));
    }

    internal static unsafe int UsageIteratorDifference(std.lp* iterator, std.lp* _Right)
    {
        if (!gis((std._Iterator_base_aux*)iterator) || !gip((std._Iterator_base_aux*)iterator, (std._Iterator_base_aux*)_Right))
        {
            _invalid_parameter_noinfo();
        }
        // The shift by 2 divides the byte gap by 4. A 16-byte gap yields 4 elements.
        return *(int*)((nint)iterator + 4) - *(int*)((nint)_Right + 4) >> 2;
    }

    /// <summary>
    /// The four subtract-assign helpers below negate _Off and forward to their add helpers: itm,
    /// jcd, itz and jcg.
    /// </summary>
    internal static unsafe std.lk* HardwareAnimationDataIteratorSubtractAssign(std.lk* iterator, int _Off)
    {
        return itm(iterator, -_Off);
    }

    internal static unsafe std.lm* HardwareAnimationDataConstIteratorSubtractAssign(std.lm* iterator, int _Off)
    {
        return jcd(iterator, -_Off);
    }

    internal static unsafe std.lo* UsageIteratorSubtractAssign(std.lo* iterator, int _Off)
    {
        return itz(iterator, -_Off);
    }

    internal static unsafe std.lp* UsageConstIteratorSubtractAssign(std.lp* iterator, int _Off)
    {
        return jcg(iterator, -_Off);
    }

    /// <summary>
    /// Relies on an implicit conversion from the native pointer to the managed pointer wrapper.
    /// </summary>
    internal static unsafe Mogre.VertexData.HardwareAnimationData_NativePtr ToManagedHardwareAnimationData(Ogre.VertexData.HardwareAnimationData* value)
    {
        Mogre.VertexData.HardwareAnimationData_NativePtr data = value;
        return data;
    }

    /// <summary>
    /// Reads the native value as an int and casts it to the managed enum.
    /// </summary>
    internal static unsafe Mogre.HardwareBuffer.Usage ToManagedUsage(Ogre.HardwareBuffer.Usage* value)
    {
        return (Mogre.HardwareBuffer.Usage)(*(int*)value);
    }

    /// <summary>
    /// Direct numeric cast back to the native enum.
    /// </summary>
    internal static Ogre.HardwareBuffer.Usage ToNativeUsage(Mogre.HardwareBuffer.Usage value)
    {
        return (Ogre.HardwareBuffer.Usage)value;
    }

    /// <summary>
    /// Forwards the move to yqh with the allocator at vector offset 8.
    /// </summary>
    internal static unsafe Ogre.VertexData.HardwareAnimationData* HardwareAnimationDataUninitializedMove(std.lj* vector, Ogre.VertexData.HardwareAnimationData* _First, Ogre.VertexData.HardwareAnimationData* _Last, Ogre.VertexData.HardwareAnimationData* _Ptr)
    {
        return yqh(_First, _Last, _Ptr, (std.qj*)((nint)vector + 8));
    }
}
