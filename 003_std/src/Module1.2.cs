internal unsafe partial class Module1
{
    /// <summary>
    /// Copies a run of 4-byte pointer slots from [_First, _Last) to _Dest in one memmove_s call, so
    /// overlapping source and destination ranges still copy correctly. The last three parameters
    /// are unused. Their types only pick this overload. The return value is the slot just past the
    /// last one written.
    /// </summary>
    internal static Ogre.Image** CopyImagePointers(Ogre.Image** _First, Ogre.Image** _Last, Ogre.Image** _Dest, std.art* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
    {
        // The byte distance shifted right by 2 gives the number of 4-byte pointer slots. For
        // example, _First at 0x1000 and _Last at 0x100C give 12 >> 2 = 3 slots.
        var _Count = (uint)(int)((nint)_Last - (nint)_First >> 2);
        // The end pointer is computed before the copy, so an empty range still returns _Dest
        // unchanged. Continuing the example, the result is _Dest + 12.
        var _Ptr_limit = (Ogre.Image**)((nint)_Dest + (int)(_Count * 4u));
        // The copy is skipped for a zero count. The size passed as the destination capacity equals
        // the copy size, so memmove_s is never asked to write more than it copies.
        if (_Count > 0u)
        {
            memmove_s((void*)_Dest, _Count * 4u, (void*)_First, _Count * 4u);
        }

        var __result = _Ptr_limit;
        return __result;
    }

    /// <summary>
    /// This overload takes no tag. It builds a default _Different_checked_iterator_base_type_tag
    /// and forwards to the tagged overload, which reads the stored position out of the iterator.
    /// </summary>
    internal static Ogre.Image** CheckedBase(std.amu* _It)
    {
        Ogre.Image** __result;
        std._Different_checked_iterator_base_type_tag __unnamed001 = new std._Different_checked_iterator_base_type_tag();
        __result = CheckedBase(_It, __unnamed001);
        return __result;
    }

    /// <summary>
    /// Returns a fresh _Scalar_ptr_iterator_tag and ignores both arguments. Only the return type
    /// matters, because it steers callers to the memmove-based overloads such as CopyImagePointers.
    /// </summary>
    internal static std._Scalar_ptr_iterator_tag GetPointerCategory(std.amu* __unnamed000, Ogre.Image*** __unnamed001)
    {
        var larg = new std._Scalar_ptr_iterator_tag();
        std._Scalar_ptr_iterator_tag __result;
        __result = larg;
        return __result;
    }

    /// <summary>
    /// This is the same memmove_s routine as CopyImagePointers and differs only in the type of the
    /// fourth parameter. It returns _Dest advanced by the number of 4-byte slots copied. For
    /// example, a 2-slot range returns _Dest + 8.
    /// </summary>
    internal static Ogre.Image** MoveImagePointers(Ogre.Image** _First, Ogre.Image** _Last, Ogre.Image** _Dest, std.ary* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
    {
        var _Count = (uint)(int)((nint)_Last - (nint)_First >> 2);
        var _Ptr_limit = (Ogre.Image**)((nint)_Dest + (int)(_Count * 4u));
        if (_Count > 0u)
        {
            memmove_s((void*)_Dest, _Count * 4u, (void*)_First, _Count * 4u);
        }

        var __result = _Ptr_limit;
        return __result;
    }

    /// <summary>
    /// The body is empty, so destroying an element of this type runs no code.
    /// </summary>
    internal static void Destroy(Ogre.BillboardChain.Element* _Ptr)
    {
    }

    internal static void Destroy(Ogre.RaySceneQueryResultEntry* _Ptr)
    {
    }

    /// <summary>
    /// Destruction is handed to kzb with the element pointer and a zero second argument.
    /// </summary>
    internal static void Destroy(Ogre.Technique.GPUVendorRule* _Ptr)
    {
        kzb(_Ptr, 0u);
    }

    /// <summary>
    /// Destruction is handed to kza with the element pointer and a zero second argument.
    /// </summary>
    internal static void Destroy(Ogre.Technique.GPUDeviceNameRule* _Ptr)
    {
        kza(_Ptr, 0u);
    }

    internal static void Destroy(Ogre.ShadowTextureConfig* _Ptr)
    {
    }

    /// <summary>
    /// Each Construct overload ignores _This and passes the target slot and the source value to a
    /// type-specific helper.
    /// </summary>
    internal static void Construct(std.apt* _This, Ogre.RaySceneQueryResultEntry* _Ptr, Ogre.RaySceneQueryResultEntry* _Val)
    {
        nhe(_Ptr, _Val);
    }

    internal static void Construct(std.aqj* _This, Ogre.TexturePtr* _Ptr, Ogre.TexturePtr* _Val)
    {
        nhf(_Ptr, _Val);
    }

    internal static void Construct(std.aqv* _This, Ogre.Technique.GPUVendorRule* _Ptr, Ogre.Technique.GPUVendorRule* _Val)
    {
        nhg(_Ptr, _Val);
    }

    internal static void Construct(std.aqz* _This, Ogre.Technique.GPUDeviceNameRule* _Ptr, Ogre.Technique.GPUDeviceNameRule* _Val)
    {
        nhh(_Ptr, _Val);
    }

    internal static void Construct(std.arf* _This, Ogre.ShadowTextureConfig* _Ptr, Ogre.ShadowTextureConfig* _Val)
    {
        nhi(_Ptr, _Val);
    }

    /// <summary>
    /// Each CheckedBase overload that takes a _Different_checked_iterator_base_type_tag returns
    /// IteratorPointer(_It). That is the raw element pointer stored 4 bytes into the iterator
    /// object, where InitIterator writes it.
    /// </summary>
    internal static Ogre.BillboardChain.Element* CheckedBase(std.akt* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.BillboardChain.Element* __result;
        __result = IteratorPointer(_It);
        return __result;
    }

    internal static Ogre.RaySceneQueryResultEntry* CheckedBase(std.alx* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.RaySceneQueryResultEntry* __result;
        __result = IteratorPointer(_It);
        return __result;
    }

    internal static Ogre.TexturePtr* CheckedBase(std.ald* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.TexturePtr* __result;
        __result = IteratorPointer(_It);
        return __result;
    }

    internal static Ogre.IlluminationPass** CheckedBase(std.anc* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.IlluminationPass** __result;
        __result = IteratorPointer(_It);
        return __result;
    }

    internal static Ogre.Technique.GPUVendorRule* CheckedBase(std.ang* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.Technique.GPUVendorRule* __result;
        __result = IteratorPointer(_It);
        return __result;
    }

    internal static Ogre.Technique.GPUDeviceNameRule* CheckedBase(std.ani* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.Technique.GPUDeviceNameRule* __result;
        __result = IteratorPointer(_It);
        return __result;
    }

    internal static Ogre.ShadowTextureConfig* CheckedBase(std.alg* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.ShadowTextureConfig* __result;
        __result = IteratorPointer(_It);
        return __result;
    }

    internal static Ogre.Image** CheckedBase(std.amq* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.Image** __result;
        __result = IteratorPointer(_It);
        return __result;
    }

    internal static Ogre.Image** CheckedBase(std.amt* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.Image** __result;
        __result = IteratorPointer(_It);
        return __result;
    }

    internal static Ogre.BillboardChain.Element* CheckedBase(std.aku* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.BillboardChain.Element* __result;
        __result = IteratorPointer(_It);
        return __result;
    }

    /// <summary>
    /// Copies Element records backward, 36 bytes at a time, calling zko for each one. Both pointers
    /// are stepped down before each copy, so the last source element is written first. For example,
    /// two elements at 0x100 and 0x124 with _Dest at 0x200 are written to 0x1DC and then 0x1B8, and
    /// the call returns 0x1B8, the start of the written range.
    /// </summary>
    internal static Ogre.BillboardChain.Element* CopyElementsBackward(Ogre.BillboardChain.Element* _First, Ogre.BillboardChain.Element* _Last, Ogre.BillboardChain.Element* _Dest, std.forward_iterator_tag __unnamed003, std._Nonscalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
    {
        // An empty range skips the loop, and _Dest is returned unchanged.
        while (_First != _Last)
        {
            _Last = (Ogre.BillboardChain.Element*)((nint)_Last - 36);
            _Dest = (Ogre.BillboardChain.Element*)((nint)_Dest - 36);
            zko(_Dest, _Last);
        }

        var __result = _Dest;
        return __result;
    }

    internal static Ogre.RaySceneQueryResultEntry* CheckedBase(std.aly* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.RaySceneQueryResultEntry* __result;
        __result = IteratorPointer(_It);
        return __result;
    }

    internal static Ogre.TexturePtr* CheckedBase(std.ale* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.TexturePtr* __result;
        __result = IteratorPointer(_It);
        return __result;
    }

    internal static Ogre.IlluminationPass** CheckedBase(std.ane* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.IlluminationPass** __result;
        __result = IteratorPointer(_It);
        return __result;
    }

    internal static Ogre.Technique.GPUVendorRule* CheckedBase(std.anj* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.Technique.GPUVendorRule* __result;
        __result = IteratorPointer(_It);
        return __result;
    }

    internal static Ogre.Technique.GPUDeviceNameRule* CheckedBase(std.ank* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.Technique.GPUDeviceNameRule* __result;
        __result = IteratorPointer(_It);
        return __result;
    }

    internal static Ogre.ShadowTextureConfig* CheckedBase(std.alh* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.ShadowTextureConfig* __result;
        __result = IteratorPointer(_It);
        return __result;
    }

    internal static Ogre.Image** CheckedBase(std.amr* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.Image** __result;
        __result = IteratorPointer(_It);
        return __result;
    }

    internal static Ogre.Image** CheckedBase(std.amu* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.Image** __result;
        __result = IteratorPointer(_It);
        return __result;
    }

    /// <summary>
    /// Every IteratorPointer overload dereferences the 4-byte field at offset 4 of the iterator.
    /// InitIterator stores the position there, and Increment, Decrement and Advance move it.
    /// </summary>
    internal static Ogre.BillboardChain.Element* IteratorPointer(std.akt* _This)
    {
        return *(Ogre.BillboardChain.Element**)((nint)_This + 4);
    }

    internal static Ogre.BillboardChain.Element* IteratorPointer(std.aku* _This)
    {
        return *(Ogre.BillboardChain.Element**)((nint)_This + 4);
    }

    internal static Ogre.TexturePtr* IteratorPointer(std.ald* _This)
    {
        return *(Ogre.TexturePtr**)((nint)_This + 4);
    }

    internal static Ogre.TexturePtr* IteratorPointer(std.ale* _This)
    {
        return *(Ogre.TexturePtr**)((nint)_This + 4);
    }

    internal static Ogre.ShadowTextureConfig* IteratorPointer(std.alg* _This)
    {
        return *(Ogre.ShadowTextureConfig**)((nint)_This + 4);
    }

    internal static Ogre.ShadowTextureConfig* IteratorPointer(std.alh* _This)
    {
        return *(Ogre.ShadowTextureConfig**)((nint)_This + 4);
    }

    internal static Ogre.RaySceneQueryResultEntry* IteratorPointer(std.alx* _This)
    {
        return *(Ogre.RaySceneQueryResultEntry**)((nint)_This + 4);
    }

    internal static Ogre.RaySceneQueryResultEntry* IteratorPointer(std.aly* _This)
    {
        return *(Ogre.RaySceneQueryResultEntry**)((nint)_This + 4);
    }

    internal static Ogre.Image** IteratorPointer(std.amq* _This)
    {
        return *(Ogre.Image***)((nint)_This + 4);
    }

    internal static Ogre.Image** IteratorPointer(std.amr* _This)
    {
        return *(Ogre.Image***)((nint)_This + 4);
    }

    internal static Ogre.Image** IteratorPointer(std.amt* _This)
    {
        return *(Ogre.Image***)((nint)_This + 4);
    }

    internal static Ogre.Image** IteratorPointer(std.amu* _This)
    {
        return *(Ogre.Image***)((nint)_This + 4);
    }

    internal static Ogre.IlluminationPass** IteratorPointer(std.anc* _This)
    {
        return *(Ogre.IlluminationPass***)((nint)_This + 4);
    }

    internal static Ogre.IlluminationPass** IteratorPointer(std.ane* _This)
    {
        return *(Ogre.IlluminationPass***)((nint)_This + 4);
    }

    internal static Ogre.Technique.GPUVendorRule* IteratorPointer(std.ang* _This)
    {
        return *(Ogre.Technique.GPUVendorRule**)((nint)_This + 4);
    }

    internal static Ogre.Technique.GPUVendorRule* IteratorPointer(std.anj* _This)
    {
        return *(Ogre.Technique.GPUVendorRule**)((nint)_This + 4);
    }

    internal static Ogre.Technique.GPUDeviceNameRule* IteratorPointer(std.ani* _This)
    {
        return *(Ogre.Technique.GPUDeviceNameRule**)((nint)_This + 4);
    }

    internal static Ogre.Technique.GPUDeviceNameRule* IteratorPointer(std.ank* _This)
    {
        return *(Ogre.Technique.GPUDeviceNameRule**)((nint)_This + 4);
    }

    /// <summary>
    /// Forwards the source range, destination and allocator to nko. The _Undefined_move_tag and
    /// range tag parameters are unused and only choose this overload.
    /// </summary>
    internal static Ogre.Plane* UninitializedMovePlanes(Ogre.Plane* _First, Ogre.Plane* _Last, Ogre.Plane* _Dest, std.aus* _Al, std._Undefined_move_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
    {
        Ogre.Plane* __result;
        __result = nko(_First, _Last, _Dest, _Al);
        return __result;
    }

    /// <summary>
    /// Returns a new _Undefined_move_tag and ignores the argument. Callers use the return type to
    /// select UninitializedMovePlanes.
    /// </summary>
    internal static std._Undefined_move_tag GetPlaneMoveCategory(Ogre.Plane** __unnamed000)
    {
        var larg = new std._Undefined_move_tag();
        std._Undefined_move_tag __result;
        __result = larg;
        return __result;
    }

    internal static Ogre.Plane* IteratorPointer(std.af* _This)
    {
        return *(Ogre.Plane**)((nint)_This + 4);
    }

    internal static Ogre.Plane* CheckedBase(std.af* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.Plane* __result;
        __result = IteratorPointer(_It);
        return __result;
    }

    internal static Ogre.Plane* CheckedBase(std.af* _It)
    {
        Ogre.Plane* __result;
        std._Different_checked_iterator_base_type_tag __unnamed001 = new std._Different_checked_iterator_base_type_tag();
        __result = CheckedBase(_It, __unnamed001);
        return __result;
    }

    /// <summary>
    /// Passes the iterators by value to nii, together with the allocator that lives 8 bytes into
    /// _This. It returns the pointer that nii returns.
    /// </summary>
    internal static Ogre.Plane* UninitializedCopy(std.ae* _This, std.af _First, std.af _Last, Ogre.Plane* _Ptr)
    {
        Ogre.Plane* __result;
        __result = nii(_First, _Last, _Ptr, (std.aus*)((nint)_This + 8));
        return __result;
    }

    /// <summary>
    /// Returns true for any pair of allocators.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool AllocatorsEqual(std.aus* _Left, std.aus* _Right)
    {
        return true;
    }

    /// <summary>
    /// Swaps the two Plane pointers themselves, not the Planes they point to. The guard skips the
    /// work when both arguments are the same slot.
    /// </summary>
    internal static void SwapPlanePointers(Ogre.Plane** _Left, Ogre.Plane** _Right)
    {
        if (_Left != _Right)
        {
            var _Tmp = *_Left;
            *_Left = *_Right;
            *_Right = _Tmp;
        }
    }

    /// <summary>
    /// Returns a _Nonscalar_ptr_iterator_tag regardless of arguments. This routes Plane ranges to
    /// the element-by-element loops instead of a raw memory move.
    /// </summary>
    internal static std._Nonscalar_ptr_iterator_tag GetPointerCategory(std.ag* __unnamed000, Ogre.Plane** __unnamed001)
    {
        var larg = new std._Nonscalar_ptr_iterator_tag();
        std._Nonscalar_ptr_iterator_tag __result;
        __result = larg;
        return __result;
    }

    internal static Ogre.Plane* IteratorPointer(std.ag* _This)
    {
        return *(Ogre.Plane**)((nint)_This + 4);
    }

    internal static Ogre.Plane* CheckedBase(std.ag* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.Plane* __result;
        __result = IteratorPointer(_It);
        return __result;
    }

    internal static Ogre.Plane* CheckedBase(std.ag* _It)
    {
        Ogre.Plane* __result;
        std._Different_checked_iterator_base_type_tag __unnamed001 = new std._Different_checked_iterator_base_type_tag();
        __result = CheckedBase(_It, __unnamed001);
        return __result;
    }

    /// <summary>
    /// Same as the std.af overload but takes std.ag iterators and forwards them to nis with the
    /// allocator at offset 8 of _This.
    /// </summary>
    internal static Ogre.Plane* UninitializedCopy(std.ae* _This, std.ag _First, std.ag _Last, Ogre.Plane* _Ptr)
    {
        Ogre.Plane* __result;
        __result = nis(_First, _Last, _Ptr, (std.aus*)((nint)_This + 8));
        return __result;
    }

    /// <summary>
    /// The container keeps three Plane pointers: offset 12 marks the first element, 16 one past the
    /// last live element, and 20 the end of the allocated storage. End builds an iterator at offset
    /// 16 and registers it with the container.
    /// </summary>
    internal static std.ag* End(std.ae* _This, std.ag* _Result)
    {
        InitIterator(_Result, *(Ogre.Plane**)((nint)_This + 16), (std._Container_base_aux*)_This);
        return _Result;
    }

    /// <summary>
    /// Begin builds an iterator at the first-element pointer (offset 12), bound to the same
    /// container.
    /// </summary>
    internal static std.ag* Begin(std.ae* _This, std.ag* _Result)
    {
        InitIterator(_Result, *(Ogre.Plane**)((nint)_This + 12), (std._Container_base_aux*)_This);
        return _Result;
    }

    /// <summary>
    /// Moves the iterator by _Off Planes of 16 bytes each. The moved position must stay within
    /// [first, last] of the container reached through gir, and the end position is allowed. Failed
    /// checks call _invalid_parameter_noinfo, after which the store below still runs. For example,
    /// position 0x2000 with _Off = -2 becomes 0x1FE0.
    /// </summary>
    internal static std.ag* Advance(std.ag* _This, int _Off)
    {
        if (!gis((std._Iterator_base_aux*)_This))
        {
            _invalid_parameter_noinfo();
        }

        // _Off is multiplied by 16 as an int, so a negative offset moves the position backward.
        var _Moved = (Ogre.Plane*)((nint)(*(Ogre.Plane**)((nint)_This + 4)) + _Off * 16);
        if (_Moved > *(Ogre.Plane**)((nint)gir((std._Iterator_base_aux*)_This) + 16)
            || _Moved < *(Ogre.Plane**)((nint)gir((std._Iterator_base_aux*)_This) + 12))
        {
            _invalid_parameter_noinfo();
        }

        *(Ogre.Plane**)((nint)_This + 4) = _Moved;
        return _This;
    }

    /// <summary>
    /// Reuses the std.ag version by reinterpreting the pointer, so both iterator kinds share one
    /// set of bounds checks.
    /// </summary>
    internal static std.af* Advance(std.af* _This, int _Off)
    {
        Advance((std.ag*)_This, _Off);
        return _This;
    }

    /// <summary>
    /// Does nothing on an empty container. Otherwise it destroys the Plane just before the last
    /// pointer and then moves that pointer back by 16 bytes.
    /// </summary>
    internal static void PopBack(std.ae* _This)
    {
        if (!IsEmpty(_This))
        {
            var _Last = *(Ogre.Plane**)((nint)_This + 16);
            // The element is destroyed while the last pointer still covers it. The pointer is
            // lowered only afterwards.
            DestroyRange(_This, (Ogre.Plane*)((nint)_Last - 16), _Last);
            *(Ogre.Plane**)((nint)_This + 16) = (Ogre.Plane*)((nint)(*(Ogre.Plane**)((nint)_This + 16)) - 16);
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsEmpty(std.ae* _This)
    {
        bool __result;
        // The container is empty exactly when the first and last pointers are equal, which
        // includes the case where both are null.
        __result = Size(_This) == 0u;
        return __result;
    }

    /// <summary>
    /// When storage exists, Tidy destroys the live range [first, last) and then frees the block,
    /// passing the capacity computed from the end-of-storage pointer. All three pointers are set to
    /// null afterwards either way, so Size and Capacity report 0 once it returns.
    /// </summary>
    internal static void Tidy(std.ae* _This)
    {
        if (*(Ogre.Plane**)((nint)_This + 12) != null)
        {
            DestroyRange(_This, *(Ogre.Plane**)((nint)_This + 12), *(Ogre.Plane**)((nint)_This + 16));
            // Destruction comes before Deallocate because the Planes sit inside the block being
            // freed. The count passed is (end - first) >> 4.
            Deallocate((std.aus*)((nint)_This + 8), *(Ogre.Plane**)((nint)_This + 12), (uint)((nint)(*(Ogre.Plane**)((nint)_This + 20)) - (nint)(*(Ogre.Plane**)((nint)_This + 12)) >> 4));
        }

        *(Ogre.Plane**)((nint)_This + 12) = null;
        *(Ogre.Plane**)((nint)_This + 16) = null;
        *(Ogre.Plane**)((nint)_This + 20) = null;
    }

    /// <summary>
    /// Runs njf on the object, then frees its memory only when bit 0 of _Flags is set. For example,
    /// flag 1 destroys and frees, while flag 0 only destroys. _This is returned in both cases.
    /// </summary>
    internal static void* DeletingDestructor(std.ae* _This, uint _Flags)
    {
        njf(_This);
        if ((_Flags & 1u) != 0u)
        {
            delete((void*)_This);
        }

        return (void*)_This;
    }

    /// <summary>
    /// Allocator construction, copy and assignment return _This untouched and read nothing from the
    /// argument, so no allocator state is involved.
    /// </summary>
    internal static std.ca* ConstructAllocator(std.ca* _This, std.aus* __unnamed001)
    {
        return _This;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static std.aus* AssignAllocator(std.aus* _This, std.aus* __unnamed001)
    {
        return _This;
    }

    internal static std.aus* ConstructAllocator(std.aus* _This)
    {
        return _This;
    }

    /// <summary>
    /// Reinterprets _This as std.azo and passes it to njl.
    /// </summary>
    internal static void ReleaseContainer(std.azp* _This)
    {
        njl((std.azo*)_This);
    }

    /// <summary>
    /// The negation of IteratorsEqual, so it runs the same validity and same-container checks.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IteratorsNotEqual(std.ag* _This, std.ag* _Right)
    {
        bool __result;
        __result = !IteratorsEqual(_This, _Right);
        return __result;
    }

    internal static std.af* End(std.ae* _This, std.af* _Result)
    {
        InitIterator(_Result, *(Ogre.Plane**)((nint)_This + 16), (std._Container_base_aux*)_This);
        return _Result;
    }

    /// <summary>
    /// Prepares the iterator base and then checks the target. The container must be non-null, and
    /// _Ptr must lie in [first, last] read from offsets 12 and 16 of the container. Otherwise
    /// _invalid_parameter_noinfo is called. Then gil binds the iterator to the container, and the
    /// position is stored at offset 4, where IteratorPointer reads it.
    /// </summary>
    internal static std.ag* InitIterator(std.ag* _This, Ogre.Plane* _Ptr, std._Container_base_aux* _Pvector)
    {
        ConstructIteratorBase((std.azr*)_This);
        if (_Pvector == null
            || *(Ogre.Plane**)((nint)_Pvector + 12) > _Ptr
            || !(_Ptr <= *(Ogre.Plane**)((nint)_Pvector + 16)))
        {
            _invalid_parameter_noinfo();
        }

        gil((std._Iterator_base_aux*)_This, _Pvector);
        *(Ogre.Plane**)((nint)_This + 4) = _Ptr;
        return _This;
    }

    /// <summary>
    /// The std.af form reuses the std.ag initialisation through a pointer cast and returns the
    /// original pointer.
    /// </summary>
    internal static std.af* InitIterator(std.af* _This, Ogre.Plane* _Ptr, std._Container_base_aux* _Pvector)
    {
        InitIterator((std.ag*)_This, _Ptr, _Pvector);
        return _This;
    }

    internal static std.af* Begin(std.ae* _This, std.af* _Result)
    {
        InitIterator(_Result, *(Ogre.Plane**)((nint)_This + 12), (std._Container_base_aux*)_This);
        return _Result;
    }

    /// <summary>
    /// With no storage, Capacity is 0. Otherwise it is (end - first) &gt;&gt; 4 Planes. For
    /// example, first at 0x1000 and end at 0x1040 give 64 &gt;&gt; 4 = 4.
    /// </summary>
    internal static uint Capacity(std.ae* _This)
    {
        uint __result;
        if (*(Ogre.Plane**)((nint)_This + 12) == null)
        {
            __result = 0u;
        }
        else
        {
            __result = (uint)((nint)(*(Ogre.Plane**)((nint)_This + 20)) - (nint)(*(Ogre.Plane**)((nint)_This + 12)) >> 4);
        }

        return __result;
    }

    /// <summary>
    /// Copies Planes forward, 16 bytes at a time, calling zlu for each. It returns one past the
    /// last slot written. The front-to-back order matters when destination and source overlap.
    /// </summary>
    internal static Ogre.Plane* CopyPlanes(Ogre.Plane* _First, Ogre.Plane* _Last, Ogre.Plane* _Dest, std.forward_iterator_tag __unnamed003, std._Nonscalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
    {
        while (_First != _Last)
        {
            zlu(_Dest, _First);
            _Dest = (Ogre.Plane*)((nint)_Dest + 16);
            _First = (Ogre.Plane*)((nint)_First + 16);
        }

        var __result = _Dest;
        return __result;
    }

    /// <summary>
    /// Returns the caller-supplied tag storage unchanged. The two Plane pointers are unused.
    /// </summary>
    internal static std.random_access_iterator_tag* GetIteratorCategory(std.random_access_iterator_tag* _This, Ogre.Plane** __unnamed001, Ogre.Plane** __unnamed002)
    {
        var __result = _This;
        return __result;
    }

    /// <summary>
    /// Walks [_First, _Last) forward in 16-byte steps and calls Destroy on each slot.
    /// Destroy(Plane*) has an empty body, so the walk has no effect on the Planes themselves.
    /// </summary>
    internal static void DestroyRange(Ogre.Plane* _First, Ogre.Plane* _Last, std.aus* _Al, std._Nonscalar_ptr_iterator_tag __unnamed003)
    {
        while (_First != _Last)
        {
            Destroy(_Al, _First);
            _First = (Ogre.Plane*)((nint)_First + 16);
        }
    }

    /// <summary>
    /// Uses the allocator at offset 8 of the container and always takes the non-scalar loop.
    /// </summary>
    internal static void DestroyRange(std.ae* _This, Ogre.Plane* _First, Ogre.Plane* _Last)
    {
        DestroyRange(_First, _Last, (std.aus*)((nint)_This + 8), new std._Nonscalar_ptr_iterator_tag());
    }

    /// <summary>
    /// Frees the block with delete. The element count is accepted but not used.
    /// </summary>
    internal static void Deallocate(std.aus* _This, Ogre.Plane* _Ptr, uint __unnamed001)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// 268435455 is 0x0FFFFFFF. Times 16 bytes per Plane it gives 0xFFFFFFF0, the largest multiple
    /// of 16 that fits in 32 bits, so any larger request would overflow a 32-bit byte size.
    /// </summary>
    internal static uint MaxSize(std.aus* _This)
    {
        uint _Count = 268435455u;
        uint __result;
        if (0u < _Count)
        {
            __result = _Count;
        }
        else
        {
            __result = 1u;
        }

        return __result;
    }

    /// <summary>
    /// The container limit is the limit of its allocator, read at offset 8.
    /// </summary>
    internal static uint MaxSize(std.ae* _This)
    {
        uint __result;
        __result = MaxSize((std.aus*)((nint)_This + 8));
        return __result;
    }

    /// <summary>
    /// Passes the element count and a null second argument to nkd and returns the block it
    /// produces.
    /// </summary>
    internal static Ogre.Plane* Allocate(std.aus* _This, uint _Count)
    {
        Ogre.Plane* __result;
        __result = nkd(_Count, null);
        return __result;
    }

    /// <summary>
    /// Buy clears all three pointers before anything else. It writes over them without freeing, so
    /// callers such as Assign must release old storage first. A zero capacity returns false and
    /// leaves the container empty with no storage. A request above MaxSize goes to nkc. Otherwise
    /// one block is allocated, first and last both point to its start, and the end pointer is start
    /// + capacity*16. For example, capacity 3 at 0x5000 sets the end to 0x5030.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool Buy(std.ae* _This, uint _Capacity)
    {
        *(Ogre.Plane**)((nint)_This + 12) = null;
        *(Ogre.Plane**)((nint)_This + 16) = null;
        *(Ogre.Plane**)((nint)_This + 20) = null;
        bool __result;
        if (_Capacity == 0u)
        {
            __result = false;
        }
        else
        {
            if (MaxSize(_This) < _Capacity)
            {
                nkc();
            }
            else
            {
                *(Ogre.Plane**)((nint)_This + 12) = Allocate((std.aus*)((nint)_This + 8), _Capacity);
                *(Ogre.Plane**)((nint)_This + 16) = *(Ogre.Plane**)((nint)_This + 12);
                *(Ogre.Plane**)((nint)_This + 20) = (Ogre.Plane*)((nint)(*(Ogre.Plane**)((nint)_This + 12)) + (int)_Capacity * 16);
            }

            // true is returned for every non-zero request, including the path that went to nkc.
            __result = true;
        }

        return __result;
    }

    internal static uint Size(std.ae* _This)
    {
        uint __result;
        // Size is (last - first) >> 4, because each Plane occupies 16 bytes. For example, 0x40
        // bytes gives 4.
        __result = (uint)((nint)(*(Ogre.Plane**)((nint)_This + 16)) - (nint)(*(Ogre.Plane**)((nint)_This + 12)) >> 4);
        return __result;
    }

    /// <summary>
    /// Ignores the allocator and passes the slot and the value to nkh.
    /// </summary>
    internal static void Construct(std.aus* _This, Ogre.Plane* _Ptr, Ogre.Plane* _Val)
    {
        nkh(_Ptr, _Val);
    }

    internal static void Destroy(Ogre.Plane* _Ptr)
    {
    }

    /// <summary>
    /// Ignores the allocator and calls the empty Destroy(Plane*).
    /// </summary>
    internal static void Destroy(std.aus* _This, Ogre.Plane* _Ptr)
    {
        Destroy(_Ptr);
    }

    internal static std._Nonscalar_ptr_iterator_tag GetPointerCategory(Ogre.Plane** __unnamed000, Ogre.Plane** __unnamed001)
    {
        var larg = new std._Nonscalar_ptr_iterator_tag();
        std._Nonscalar_ptr_iterator_tag __result;
        __result = larg;
        return __result;
    }

    /// <summary>
    /// For a raw Plane** there is no wrapper, so the stored pointer is returned directly.
    /// </summary>
    internal static Ogre.Plane* CheckedBase(Ogre.Plane** _It, std._Unchanged_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.Plane* __result;
        __result = *_It;
        return __result;
    }

    /// <summary>
    /// Builds a default _Unchanged_checked_iterator_base_type_tag and forwards to the tagged
    /// overload, which dereferences _It.
    /// </summary>
    internal static Ogre.Plane* CheckedBase(Ogre.Plane** _It)
    {
        Ogre.Plane* __result;
        std._Unchanged_checked_iterator_base_type_tag __unnamed001 = new std._Unchanged_checked_iterator_base_type_tag();
        __result = CheckedBase(_It, __unnamed001);
        return __result;
    }

    /// <summary>
    /// Raw pointer form: forwards the range and destination to nko with the allocator at offset 8.
    /// </summary>
    internal static Ogre.Plane* UninitializedCopy(std.ae* _This, Ogre.Plane* _First, Ogre.Plane* _Last, Ogre.Plane* _Ptr)
    {
        Ogre.Plane* __result;
        __result = nko(_First, _Last, _Ptr, (std.aus*)((nint)_This + 8));
        return __result;
    }

    /// <summary>
    /// Replaces the contents of _This with those of _Right, picking one of four strategies by
    /// comparing sizes and capacity. Assigning a container to itself changes nothing.
    /// </summary>
    internal static std.ae* Assign(std.ae* _This, std.ae* _Right)
    {
        if (_This != _Right)
        {
            // When _Right is empty, the whole job goes to njr on _This.
            if (Size(_Right) == 0u)
            {
                njr(_This);
            }
            else if (Size(_Right) <= Size(_This))
            {
                // When _Right has no more Planes than _This, njw copies them over the front of
                // _This. For example, with 5 current and 3 incoming, the 3 are written, Planes 3
                // and 4 are destroyed starting at the pointer njw returns, and last becomes first
                // + 48.
                Ogre.Plane* _Ptr = njw(*(Ogre.Plane**)((nint)_Right + 12), *(Ogre.Plane**)((nint)_Right + 16), *(Ogre.Plane**)((nint)_This + 12));
                DestroyRange(_This, _Ptr, *(Ogre.Plane**)((nint)_This + 16));
                *(Ogre.Plane**)((nint)_This + 16) = (Ogre.Plane*)((nint)(*(Ogre.Plane**)((nint)_This + 12)) + (int)Size(_Right) * 16);
            }
            else if (Size(_Right) <= Capacity(_This))
            {
                // When _Right is larger than the current size but within capacity, _Mid splits it
                // at index Size(_This). For example, with size 2, capacity 6 and 5 incoming,
                // Planes 0 and 1 are overwritten, and Planes 2 to 4 are constructed in the raw
                // slots after the old last, which then becomes first + 80.
                var _Mid = (Ogre.Plane*)((nint)(*(Ogre.Plane**)((nint)_Right + 12)) + (int)(Size(_This) * 16u));
                njw(*(Ogre.Plane**)((nint)_Right + 12), _Mid, *(Ogre.Plane**)((nint)_This + 12));
                *(Ogre.Plane**)((nint)_This + 16) = UninitializedCopy(_This, _Mid, *(Ogre.Plane**)((nint)_Right + 16), *(Ogre.Plane**)((nint)_This + 16));
            }
            else
            {
                // When _Right exceeds capacity, the old Planes are destroyed and the block freed
                // first. Buy overwrites the pointers without releasing them.
                if (*(Ogre.Plane**)((nint)_This + 12) != null)
                {
                    DestroyRange(_This, *(Ogre.Plane**)((nint)_This + 12), *(Ogre.Plane**)((nint)_This + 16));
                    Deallocate((std.aus*)((nint)_This + 8), *(Ogre.Plane**)((nint)_This + 12), (uint)((nint)(*(Ogre.Plane**)((nint)_This + 20)) - (nint)(*(Ogre.Plane**)((nint)_This + 12)) >> 4));
                }

                // Buy returns false only for a zero size, which the first branch already handled.
                // The copy then constructs every Plane of _Right into the fresh block and sets
                // last.
                if (Buy(_This, Size(_Right)))
                {
                    *(Ogre.Plane**)((nint)_This + 16) = UninitializedCopy(_This, *(Ogre.Plane**)((nint)_Right + 12), *(Ogre.Plane**)((nint)_Right + 16), *(Ogre.Plane**)((nint)_This + 12));
                }
            }
        }

        var __result = _This;
        return __result;
    }

    /// <summary>
    /// Decrement requires a valid iterator, checked through gis, whose position is strictly after
    /// the container's first Plane. Stepping back from begin therefore triggers
    /// _invalid_parameter_noinfo before the position moves back by 16 bytes.
    /// </summary>
    internal static std.ag* Decrement(std.ag* _This)
    {
        if (!gis((std._Iterator_base_aux*)_This))
        {
            _invalid_parameter_noinfo();
        }

        if (*(Ogre.Plane**)((nint)_This + 4) <= *(Ogre.Plane**)((nint)gir((std._Iterator_base_aux*)_This) + 12))
        {
            _invalid_parameter_noinfo();
        }

        *(Ogre.Plane**)((nint)_This + 4) = (Ogre.Plane*)((nint)(*(Ogre.Plane**)((nint)_This + 4)) - 16);
        return _This;
    }

    internal static std.af* Decrement(std.af* _This)
    {
        Decrement((std.ag*)_This);
        return _This;
    }

    /// <summary>
    /// Increment requires a position strictly before the container's last pointer, so stepping past
    /// end triggers _invalid_parameter_noinfo. The position then moves forward by 16 bytes.
    /// </summary>
    internal static std.ag* Increment(std.ag* _This)
    {
        if (!gis((std._Iterator_base_aux*)_This))
        {
            _invalid_parameter_noinfo();
        }

        if (*(Ogre.Plane**)((nint)_This + 4) >= *(Ogre.Plane**)((nint)gir((std._Iterator_base_aux*)_This) + 16))
        {
            _invalid_parameter_noinfo();
        }

        *(Ogre.Plane**)((nint)_This + 4) = (Ogre.Plane*)((nint)(*(Ogre.Plane**)((nint)_This + 4)) + 16);
        return _This;
    }

    internal static std.af* Increment(std.af* _This)
    {
        Increment((std.ag*)_This);
        return _This;
    }

    /// <summary>
    /// Both iterators are checked with gis and gip before comparison, and a failure calls
    /// _invalid_parameter_noinfo. The result compares only the positions stored at offset 4.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IteratorsEqual(std.ag* _This, std.ag* _Right)
    {
        if (!gis((std._Iterator_base_aux*)_This) || !gip((std._Iterator_base_aux*)_This, (std._Iterator_base_aux*)_Right))
        {
            _invalid_parameter_noinfo();
        }

        bool __result;
        __result = *(Ogre.Plane**)((nint)_This + 4) == *(Ogre.Plane**)((nint)_Right + 4);
        return __result;
    }

    /// <summary>
    /// The iterator base is prepared through gio. The std.azr overload below reuses this one
    /// through a pointer cast.
    /// </summary>
    internal static std.azq* ConstructIteratorBase(std.azq* _This)
    {
        gio((std._Iterator_base_aux*)_This);
        return _This;
    }

    internal static std.azr* ConstructIteratorBase(std.azr* _This)
    {
        ConstructIteratorBase((std.azq*)_This);
        return _This;
    }

    /// <summary>
    /// The default form prepares the base and sets the position to null, without binding any
    /// container.
    /// </summary>
    internal static std.ag* InitIterator(std.ag* _This)
    {
        ConstructIteratorBase((std.azr*)_This);
        *(Ogre.Plane**)((nint)_This + 4) = null;
        return _This;
    }

    internal static std.af* InitIterator(std.af* _This)
    {
        InitIterator((std.ag*)_This);
        return _This;
    }

    /// <summary>
    /// Sets the first 4 bytes of the handle to zero and returns the same pointer.
    /// </summary>
    internal static CLRHandle* InitHandle(CLRHandle* _This)
    {
        *(int*)_This = 0;
        return _This;
    }

    /// <summary>
    /// Each Wrap method creates a managed Mogre wrapper around pClrObj and passes both the native
    /// object and the new wrapper to gwd.
    /// </summary>
    internal static void WrapBillboardParticleRenderer(CLRObject* pClrObj)
    {
        gwd(pClrObj, new Mogre.BillboardParticleRenderer(pClrObj));
    }

    internal static void WrapBillboardSet(CLRObject* pClrObj)
    {
        gwd(pClrObj, new Mogre.BillboardSet(pClrObj));
    }

    internal static void WrapBillboardSetFactory(CLRObject* pClrObj)
    {
        gwd(pClrObj, new Mogre.BillboardSetFactory(pClrObj));
    }

    internal static void WrapBone(CLRObject* pClrObj)
    {
        gwd(pClrObj, new Mogre.Bone(pClrObj));
    }

    /// <summary>
    /// Reinterprets both objects as std.bah and has nlm copy _Right into _This.
    /// </summary>
    internal static std.bag* CopyConstruct(std.bag* _This, std.bag* _Right)
    {
        nlm((std.bah*)_This, (std.bah*)_Right);
        return _This;
    }

    /// <summary>
    /// Same pattern as the std.ae version: Destruct always runs, and the memory is freed only when
    /// bit 0 of _Flags is set.
    /// </summary>
    internal static void* DeletingDestructor(std.bag* _This, uint _Flags)
    {
        Destruct(_This);
        if ((_Flags & 1u) != 0u)
        {
            delete((void*)_This);
        }

        return (void*)_This;
    }

    /// <summary>
    /// Reinterprets both objects as std.baj and has nlv copy _Right into _This.
    /// </summary>
    internal static std.bai* CopyConstruct(std.bai* _This, std.bai* _Right)
    {
        nlv((std.baj*)_This, (std.baj*)_Right);
        return _This;
    }

    internal static void* DeletingDestructor(std.bai* _This, uint _Flags)
    {
        Destruct(_This);
        if ((_Flags & 1u) != 0u)
        {
            delete((void*)_This);
        }

        return (void*)_This;
    }

    /// <summary>
    /// Destruction works on the std.bah view through nll. The std.baj counterpart below uses nlu.
    /// </summary>
    internal static void Destruct(std.bag* _This)
    {
        nll((std.bah*)_This);
    }

    internal static void Destruct(std.bai* _This)
    {
        nlu((std.baj*)_This);
    }

    internal static void WrapBorderPanelOverlayElement(CLRObject* pClrObj)
    {
        gwd(pClrObj, new Mogre.BorderPanelOverlayElement(pClrObj));
    }

    internal static void WrapBorderRenderable(CLRObject* pClrObj)
    {
        gwd(pClrObj, new Mogre.BorderRenderable(pClrObj));
    }

    /// <summary>
    /// Begin builds the iterator with nmc from the int stored at the address nnn returns, bound to
    /// _This. The const form below does the same through nmf.
    /// </summary>
    internal static std.bah.iterator* Begin(std.bah* _This, std.bah.iterator* _Result)
    {
        nmc(_Result, *(int*)nnn(_This), _This);
        return _Result;
    }

    internal static std.bah.const_iterator* Begin(std.bah* _This, std.bah.const_iterator* _Result)
    {
        nmf(_Result, *(int*)nnn(_This), _This);
        return _Result;
    }

    /// <summary>
    /// End uses the int at offset 24. Clear copies that same value into the begin slot, so Begin
    /// and End then match.
    /// </summary>
    internal static std.bah.iterator* End(std.bah* _This, std.bah.iterator* _Result)
    {
        nmc(_Result, *(int*)((nint)_This + 24), _This);
        return _Result;
    }

    internal static std.bah.const_iterator* End(std.bah* _This, std.bah.const_iterator* _Result)
    {
        nmf(_Result, *(int*)((nint)_This + 24), _This);
        return _Result;
    }

    /// <summary>
    /// Size reads the stored count at offset 28. It is not computed from the positions.
    /// </summary>
    internal static uint Size(std.bah* _This)
    {
        uint __result;
        __result = *(uint*)((nint)_This + 28);
        return __result;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsEmpty(std.bah* _This)
    {
        bool __result;
        __result = Size(_This) == 0u;
        return __result;
    }

    /// <summary>
    /// nnm receives the value from the nns slot before that slot is overwritten. After that, the
    /// nns, nnn and nnr slots all take the end value at offset 24 and the count is zeroed, so
    /// IsEmpty reports true.
    /// </summary>
    internal static void Clear(std.bah* _This)
    {
        nnm(_This, *(int*)nns(_This));
        *(int*)nns(_This) = *(int*)((nint)_This + 24);
        *(int*)((nint)_This + 28) = 0;
        *(int*)nnn(_This) = *(int*)((nint)_This + 24);
        *(int*)nnr(_This) = *(int*)((nint)_This + 24);
    }

    /// <summary>
    /// Same scheme as std.bah: the begin position comes from the slot noi returns, and nmj binds
    /// the iterator to _This. The const form uses nmm.
    /// </summary>
    internal static std.baj.iterator* Begin(std.baj* _This, std.baj.iterator* _Result)
    {
        nmj(_Result, *(int*)noi(_This), _This);
        return _Result;
    }

    internal static std.baj.const_iterator* Begin(std.baj* _This, std.baj.const_iterator* _Result)
    {
        nmm(_Result, *(int*)noi(_This), _This);
        return _Result;
    }

    /// <summary>
    /// The end position is the int at offset 24, the same offset std.bah uses.
    /// </summary>
    internal static std.baj.iterator* End(std.baj* _This, std.baj.iterator* _Result)
    {
        nmj(_Result, *(int*)((nint)_This + 24), _This);
        return _Result;
    }
}
