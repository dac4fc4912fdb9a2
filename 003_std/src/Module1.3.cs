/*
 * Helper routines for raw-pointer containers and iterators holding Ogre.CompositionPass*,
 * Ogre.CompositionTargetPass* and Ogre.CompositionTechnique.TextureDefinition* elements, which
 * reach every field through fixed byte offsets. A container (std.bfi, std.bfg) keeps its element
 * range at offset 12 (first), 16 (last) and 20 (end of storage), an allocator object at offset 8,
 * and a base at offset 0 that iterators attach to. An iterator keeps its element pointer at offset
 * 4. Assignment, size and capacity queries, reservation, popping and freeing all read and rewrite
 * those three range words. Checked iterators are bounds-checked before they step, compare or
 * shift, and call _invalid_parameter_noinfo on failure. Addresses are cast to int and each element
 * pointer takes 4 bytes, which is why counts use ">> 2" and "* 4".
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal unsafe partial class Module1
{
    /// <summary>
    /// Native cdecl entry points used below: _invalid_parameter_noinfo is the failure path of every
    /// check, delete and zkt release memory, and memmove_s copies the element pointers.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]public static extern void _invalid_parameter_noinfo();
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]public static extern void delete(void* p0);
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]public static extern int memmove_s(void* p0, uint p1, void* p2, uint p3);
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]public static extern void zkt(void* p0);
    /// <summary>
    /// Returns at once, so nothing is done to the range [_First, _Last) for this tag overload.
    /// </summary>
    internal static void ofu(Ogre.CompositionPass** _First, Ogre.CompositionPass** _Last, std.bey* _Al, std._Scalar_ptr_iterator_tag __unnamed003)
    {
        return;
    }
    
    /// <summary>
    /// Reads the pointer stored at offset 0 of *_It and returns it unchanged.
    /// </summary>
    internal static Ogre.CompositionPass** ofx(Ogre.CompositionPass*** _It, std._Unchanged_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.CompositionPass** _Result = *(Ogre.CompositionPass***) (((int) _It) + 0);
        return _Result;
    }
    
    /// <summary>
    /// Copies the pointer range [_First, _Last) to _Dest in one block move and returns the position
    /// just past the last copied slot.
    /// </summary>
    internal static Ogre.CompositionPass** oge(Ogre.CompositionPass** _First, Ogre.CompositionPass** _Last, Ogre.CompositionPass** _Dest, std.bey* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
    {
        // The byte distance is shifted right by 2 to count 4-byte pointers, e.g. _First 0x100 and
        // _Last 0x10C give 3.
        uint _Count = (uint) ((((int) _Last) - ((int) _First)) >> 2);
        Ogre.CompositionPass** _Result;
        // With 3 elements and _Dest 0x200, the result is 0x20C. It is computed before the copy, so
        // an empty range simply returns _Dest.
        Ogre.CompositionPass** _Ptr2 = (Ogre.CompositionPass**) (((int) _Dest) + (int) ((uint) (_Count * 4)));
        {
            // The copy is skipped when the count is zero. memmove_s receives the same byte size as
            // the destination limit and the source length.
            if (_Count > 0)
                memmove_s((void*) _Dest, (uint)(_Count * 4), (void*) _First, (uint)(_Count * 4));
        }
        _Result = _Ptr2;
        return _Result;
    }
    
    /// <summary>
    /// Reaches the raw element pointer of a std.beu iterator through ogl and then ogn, without
    /// running any checks.
    /// </summary>
    internal static Ogre.CompositionPass** ogf(std.beu* _It)
    {
        Ogre.CompositionPass** _Result;
        std._Different_checked_iterator_base_type_tag __unnamed001;
        _Result = ogl(_It, __unnamed001);
        return _Result;
    }
    
    /// <summary>
    /// Produces a std._Undefined_move_tag value, the type ogh takes as its fifth argument.
    /// </summary>
    internal static std._Undefined_move_tag ogg(Ogre.CompositionPass*** _Source)
    {
        std._Undefined_move_tag _Result;
        std._Undefined_move_tag __unnamed001;
        _Result = __unnamed001;
        return _Result;
    }
    
    /// <summary>
    /// Forwards the range, destination and allocator to ogb and returns whatever ogb returns.
    /// </summary>
    internal static Ogre.CompositionPass** ogh(Ogre.CompositionPass** _First, Ogre.CompositionPass** _Last, Ogre.CompositionPass** _Dest, std.bey* _Al, std._Undefined_move_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
    {
        Ogre.CompositionPass** _Result;
        _Result = ogb(_First, _Last, _Dest, _Al);
        return _Result;
    }
    
    /// <summary>
    /// Matches ogf but works on std.bev, going through ogm and ogo to the unchecked pointer at
    /// offset 4.
    /// </summary>
    internal static Ogre.CompositionPass** ogi(std.bev* _It)
    {
        Ogre.CompositionPass** _Result;
        std._Different_checked_iterator_base_type_tag __unnamed001;
        _Result = ogm(_It, __unnamed001);
        return _Result;
    }
    
    /// <summary>
    /// Produces a std._Scalar_ptr_iterator_tag value. That is the tag type taken by ofu, oge and
    /// ogk.
    /// </summary>
    internal static std._Scalar_ptr_iterator_tag ogj(std.bev* _Source, Ogre.CompositionPass*** _Val)
    {
        std._Scalar_ptr_iterator_tag _Result;
        std._Scalar_ptr_iterator_tag __unnamed001;
        _Result = __unnamed001;
        return _Result;
    }
    
    /// <summary>
    /// Performs the same block copy as oge: it counts 4-byte elements, moves them with memmove_s
    /// only when the count is above zero, and returns _Dest advanced by that count.
    /// </summary>
    internal static Ogre.CompositionPass** ogk(Ogre.CompositionPass** _First, Ogre.CompositionPass** _Last, Ogre.CompositionPass** _Dest, std.bey* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
    {
        uint _Count = (uint) ((((int) _Last) - ((int) _First)) >> 2);
        Ogre.CompositionPass** _Result;
        Ogre.CompositionPass** _Ptr2 = (Ogre.CompositionPass**) (((int) _Dest) + (int) ((uint) (_Count * 4)));
        {
            if (_Count > 0)
                memmove_s((void*) _Dest, (uint)(_Count * 4), (void*) _First, (uint)(_Count * 4));
        }
        _Result = _Ptr2;
        return _Result;
    }
    
    /// <summary>
    /// Forwards to ogn. The tag argument only selects this overload.
    /// </summary>
    internal static Ogre.CompositionPass** ogl(std.beu* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.CompositionPass** _Result = ogn(_It);
        return _Result;
    }
    
    /// <summary>
    /// Forwards to ogo. The tag argument only selects this overload.
    /// </summary>
    internal static Ogre.CompositionPass** ogm(std.bev* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.CompositionPass** _Result = ogo(_It);
        return _Result;
    }
    
    /// <summary>
    /// Returns the element pointer held at offset 4 of the iterator, with no validity or range
    /// check.
    /// </summary>
    internal static Ogre.CompositionPass** ogn(std.beu* _It)
    {
        Ogre.CompositionPass** _Result = *(Ogre.CompositionPass***) (((int) _It) + 4);
        return _Result;
    }
    
    /// <summary>
    /// Reads offset 4 exactly as ogn does, but for a std.bev iterator.
    /// </summary>
    internal static Ogre.CompositionPass** ogo(std.bev* _It)
    {
        Ogre.CompositionPass** _Result = *(Ogre.CompositionPass***) (((int) _It) + 4);
        return _Result;
    }
    
    /// <summary>
    /// Runs ogs on the object and, when bit 0 of the flags is set, also frees it with zkt. The same
    /// pointer is returned either way.
    /// </summary>
    internal static void* ogp(Ogre.CompositionTechnique.TextureDefinition* __unnamed000, uint __unnamed001)
    {
        ogs(__unnamed000);
        // Flags 1 or 3 both free the object, because only the lowest bit is tested. Flags 0 or 2
        // only run ogs.
        if ((__unnamed001 & 1) != 0)
            zkt((void*) __unnamed000);
        void* _Result = (void*) __unnamed000;
        return _Result;
    }
    
    /// <summary>
    /// Runs oht on the object and then frees it with delete when bit 0 of the flags is set. The
    /// original pointer is returned.
    /// </summary>
    internal static void* ogq(std.bfg* __unnamed000, uint __unnamed001)
    {
        oht(__unnamed000);
        if ((__unnamed001 & 1) != 0)
            delete((void*) __unnamed000);
        void* _Result = (void*) __unnamed000;
        return _Result;
    }
    
    /// <summary>
    /// Runs ohg on the object and then frees it with delete when bit 0 of the flags is set. The
    /// original pointer is returned.
    /// </summary>
    internal static void* ogr(std.bfi* __unnamed000, uint __unnamed001)
    {
        ohg(__unnamed000);
        if ((__unnamed001 & 1) != 0)
            delete((void*) __unnamed000);
        void* _Result = (void*) __unnamed000;
        return _Result;
    }

    /// <summary>
    /// Passes the container, the count and the value pointer straight to ojd.
    /// </summary>
    internal static void ogy(std.bet* __unnamed000, uint _Count, Ogre.CompositionPass** _Val)
    {
        ojd(__unnamed000, _Count, _Val);
    }
    
    /// <summary>
    /// Passes the container, the position _Where (taken by value), the count and the value pointer
    /// to oje.
    /// </summary>
    internal static void ogz(std.bet* __unnamed000, std.bev _Where, uint _Count, Ogre.CompositionPass** _Val)
    {
        oje(__unnamed000, _Where, _Count, _Val);
    }
    
    /// <summary>
    /// Reinterprets the std.beu iterator as std.bev and uses ohb's checked read.
    /// </summary>
    internal static Ogre.CompositionPass** oha(std.beu* _It)
    {
        Ogre.CompositionPass** _Result = ohb((std.bev*) _It);
        return _Result;
    }
    
    /// <summary>
    /// Returns the iterator's element pointer only after it passes the validity and end-of-range
    /// checks.
    /// </summary>
    internal static Ogre.CompositionPass** ohb(std.bev* _It)
    {
        {
            // gis must accept the iterator, otherwise _invalid_parameter_noinfo is called.
            if (!gis((std._Iterator_base_aux*) _It))
                _invalid_parameter_noinfo();
            // The pointer at offset 4 must lie strictly below the word at offset 16 of gir's
            // result, the offset where these containers keep their last pointer. An iterator
            // sitting at last is therefore rejected, e.g. range 0x1000..0x1010 fails at 0x1010.
            if ((uint) (*(int*)(((int) _It) + 4)) >= (uint) (*(int*)(((int) gir((std._Iterator_base_aux*) _It)) + 16)))
                _invalid_parameter_noinfo();
        }
        Ogre.CompositionPass** _Result = *(Ogre.CompositionPass***) (((int) _It) + 4);
        return _Result;
    }
    
    /// <summary>
    /// Returns ofk's result for the two std.bev iterators stored at offsets 0 and 8 of the std.bex
    /// object.
    /// </summary>
    internal static bool ohd(Ogre.bex* __unnamed000)
    {
        bool _Result = ofk(((std.bev*)(((int) __unnamed000) + 0)) , ((std.bev*)(((int) __unnamed000) + 8)));
        return _Result;
    }
    
    /// <summary>
    /// Assigns the contents of _Right to the container, reusing its existing storage when that
    /// storage is large enough. Assigning a container to itself changes nothing, and the target is
    /// always returned.
    /// </summary>
    internal static std.bfi* ohh(std.bfi* __unnamed000, std.bfi* _Right)
    {
        if (__unnamed000 != _Right)
        {
            // An empty source is handled by ohq on the target, with no copying.
            if (ohm(_Right) == 0)
            {
                ohq(__unnamed000);
            }
            else if (ohm(_Right) <= ohm(__unnamed000))
            {
                // Case where the source is no longer than the target: the source's elements
                // overwrite the target's front, and oku returns the slot just past the last one
                // written.
                Ogre.CompositionTechnique.TextureDefinition** _Newvec = oku(*(Ogre.CompositionTechnique.TextureDefinition***) (((int) _Right) + 12), *(Ogre.CompositionTechnique.TextureDefinition***) (((int) _Right) + 16), *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 12));
                // Elements of the target beyond the copied ones are passed to ojn, and then last
                // is moved back. For example, a target of size 5 and a source of size 3 lose
                // elements 3 and 4, and last becomes first + 3.
                ojn(__unnamed000, _Newvec, *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 16));
                *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 16) = *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 12) + ((int) ohm(_Right));
            }
            else if (ohm(_Right) <= ohj(__unnamed000))
            {
                // Case where the source is longer than the target but fits in its capacity. _Mid
                // marks how many source elements can overwrite existing slots, e.g. target size 2
                // gives _Mid = source first + 2.
                Ogre.CompositionTechnique.TextureDefinition** _Mid = *(Ogre.CompositionTechnique.TextureDefinition***) (((int) _Right) + 12) + (int) ohm(__unnamed000);
                // The first part overwrites existing slots, and okv then appends [_Mid, source
                // last) at the old last. With a source of size 5 it adds 3 new elements and sets
                // last from okv's result.
                oku(*(Ogre.CompositionTechnique.TextureDefinition***) (((int) _Right) + 12), _Mid, *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 12));
                *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 16) = okv(__unnamed000, _Mid, *(Ogre.CompositionTechnique.TextureDefinition***) (((int) _Right) + 16), *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 16));
            }
            else
            {
                // Case where the source exceeds the capacity. Any existing buffer is emptied
                // through ojn and then released with ojt, which receives the full capacity (end
                // minus first).
                if (*(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 12) != null)
                {
                    ojn(__unnamed000, *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 12), *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 16));
                    ojt(((std.bfq*)(((int) __unnamed000) + 8)), *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 12), (uint) (*(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 20) - *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 12)));
                }
                // ojm clears the three range words and reserves exactly the source's size. The
                // source is then copied into the fresh buffer through okv, and last is set to the
                // returned position.
                if (ojm(__unnamed000, ohm(_Right)))
                {
                    *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 16) = okv(__unnamed000, *(Ogre.CompositionTechnique.TextureDefinition***) (((int) _Right) + 12), *(Ogre.CompositionTechnique.TextureDefinition***) (((int) _Right) + 16), *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 12));
                }
            }
        }
        std.bfi* _Result = __unnamed000;
        return _Result;
    }
    
    /// <summary>
    /// Returns the capacity in elements, end minus first. A container with no buffer (first null)
    /// reports 0.
    /// </summary>
    internal static uint ohj(std.bfi* __unnamed000)
    {
        int _Result;
        if (((*(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 12) == null)))
        {
            _Result = 0;
        }
        else
        {
            _Result = (int) (*(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 20) - *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 12));
        }
        return (uint) _Result;
    }
    
    /// <summary>
    /// Builds, in _Result, an iterator of type std.bfj positioned at the container's first element
    /// and attached to the container base at offset 0.
    /// </summary>
    internal static std.bfj* ohk(std.bfi* _Container, std.bfj* _Result)
    {
        oin(_Result, *(Ogre.CompositionTechnique.TextureDefinition***) (((int) _Container) + 12), ((std._Container_base_aux*) (((int) _Container) + 0)));
        return _Result;
    }

    /// <summary>
    /// Same as the std.bfj overload, but fills a std.bfl iterator at the first element.
    /// </summary>
    internal static std.bfl* ohk(std.bfi* _Container, std.bfl* _Result)
    {
        oir(_Result, *(Ogre.CompositionTechnique.TextureDefinition***) (((int) _Container) + 12), ((std._Container_base_aux*) (((int) _Container) + 0)));
        return _Result;
    }
    
    /// <summary>
    /// Builds, in _Result, a std.bfj iterator at the container's last pointer, one past the final
    /// element.
    /// </summary>
    internal static std.bfj* ohl(std.bfi* _Container, std.bfj* _Result)
    {
        oin(_Result, *(Ogre.CompositionTechnique.TextureDefinition***) (((int) _Container) + 16), ((std._Container_base_aux*) (((int) _Container) + 0)));
        return _Result;
    }

    /// <summary>
    /// Builds, in _Result, a std.bfl iterator at the container's last pointer.
    /// </summary>
    internal static std.bfl* ohl(std.bfi* _Container, std.bfl* _Result)
    {
        oir(_Result, *(Ogre.CompositionTechnique.TextureDefinition***) (((int) _Container) + 16), ((std._Container_base_aux*) (((int) _Container) + 0)));
        return _Result;
    }
    
    /// <summary>
    /// Returns the size in elements, last minus first. It needs no null test, because a container
    /// with all-null range words gives 0.
    /// </summary>
    internal static uint ohm(std.bfi* __unnamed000)
    {
        uint _Result = (uint) (*(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 16) - *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 12));
        return _Result;
    }
    
    /// <summary>
    /// Reports true exactly when ohm gives a size of zero.
    /// </summary>
    internal static bool ohn(std.bfi* __unnamed000)
    {
        bool _Result;
        _Result = ((ohm(__unnamed000) == 0) ? 1 : 0) != 0;
        return _Result;
    }
    
    /// <summary>
    /// Removes the final element: ojn is run on the one-slot range [last - 1, last), and then last
    /// steps back by one. An empty container is left untouched.
    /// </summary>
    internal static void oho(std.bfi* __unnamed000)
    {
        if (!ohn(__unnamed000))
        {
            ojn(__unnamed000, *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 16) - 1, *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 16));
            *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 16) = *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 16) - 1;
        }
    }

    /// <summary>
    /// Assigns _Right to the container for CompositionTargetPass pointers, using the same four
    /// cases as ohh. Self-assignment does nothing, an empty source goes to oid, a source no larger
    /// than the size or the capacity reuses storage, and a larger source reallocates.
    /// </summary>
    internal static std.bfg* ohu(std.bfg* __unnamed000, std.bfg* _Right)
    {
        if (__unnamed000 != _Right)
        {
            if (ohz(_Right) == 0)
            {
                oid(__unnamed000);
            }
            else if (ohz(_Right) <= ohz(__unnamed000))
            {
                // The source is no longer than the target: okz copies it over the target's front,
                // ojy then handles the leftover tail, and last becomes first plus the source size.
                Ogre.CompositionTargetPass** _Newvec = okz(*(Ogre.CompositionTargetPass***) (((int) _Right) + 12), *(Ogre.CompositionTargetPass***) (((int) _Right) + 16), *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 12));
                ojy(__unnamed000, _Newvec, *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 16));
                *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 16) = *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 12) + ((int) ohz(_Right));
            }
            else if (ohz(_Right) <= ohw(__unnamed000))
            {
                // The source fits the capacity: _Mid splits the source at the target's current
                // size, and the part after _Mid is appended through ola starting at the old last.
                Ogre.CompositionTargetPass** _Mid = *(Ogre.CompositionTargetPass***) (((int) _Right) + 12) + (int) ohz(__unnamed000);
                okz(*(Ogre.CompositionTargetPass***) (((int) _Right) + 12), _Mid, *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 12));
                *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 16) = ola(__unnamed000, _Mid, *(Ogre.CompositionTargetPass***) (((int) _Right) + 16), *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 16));
            }
            else
            {
                // The source exceeds the capacity: the existing buffer is emptied with ojy and
                // released with oke, and then ojx reserves exactly the source size before ola
                // copies the whole source in.
                if (*(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 12) != null)
                {
                    ojy(__unnamed000, *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 12), *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 16));
                    oke(((std.bfu*)(((int) __unnamed000) + 8)), *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 12), (uint) (*(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 20) - *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 12)));
                }
                if (ojx(__unnamed000, ohz(_Right)))
                {
                    *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 16) = ola(__unnamed000, *(Ogre.CompositionTargetPass***) (((int) _Right) + 12), *(Ogre.CompositionTargetPass***) (((int) _Right) + 16), *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 12));
                }
            }
        }
        std.bfg* _Result = __unnamed000;
        return _Result;
    }
    
    /// <summary>
    /// Returns the capacity, end minus first, or 0 when no buffer exists.
    /// </summary>
    internal static uint ohw(std.bfg* __unnamed000)
    {
        int _Result;
        if (((*(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 12) == null)))
        {
            _Result = 0;
        }
        else
        {
            _Result = (int) (*(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 20) - *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 12));
        }
        return (uint) _Result;
    }
    
    /// <summary>
    /// Creates a std.bfh iterator at first, attached to the container base through oif's range
    /// check.
    /// </summary>
    internal static std.bfh* ohx(std.bfg* _Container, std.bfh* _Result)
    {
        oif(_Result, *(Ogre.CompositionTargetPass***) (((int) _Container) + 12), ((std._Container_base_aux*) (((int) _Container) + 0)));
        return _Result;
    }
    
    internal static std.bfk* ohx(std.bfg* _Container, std.bfk* _Result)
    {
        oij(_Result, *(Ogre.CompositionTargetPass***) (((int) _Container) + 12), ((std._Container_base_aux*) (((int) _Container) + 0)));
        return _Result;
    }
    
    /// <summary>
    /// Creates a std.bfh iterator at last through oif. Last is accepted, because oij's check allows
    /// a pointer equal to the container's last.
    /// </summary>
    internal static std.bfh* ohy(std.bfg* _Container, std.bfh* _Result)
    {
        oif(_Result, *(Ogre.CompositionTargetPass***) (((int) _Container) + 16), ((std._Container_base_aux*) (((int) _Container) + 0)));
        return _Result;
    }
    
    internal static std.bfk* ohy(std.bfg* _Container, std.bfk* _Result)
    {
        oij(_Result, *(Ogre.CompositionTargetPass***) (((int) _Container) + 16), ((std._Container_base_aux*) (((int) _Container) + 0)));
        return _Result;
    }
    
    /// <summary>
    /// Returns the element count, last minus first.
    /// </summary>
    internal static uint ohz(std.bfg* __unnamed000)
    {
        uint _Result = (uint) (*(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 16) - *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 12));
        return _Result;
    }
    
    internal static bool oia(std.bfg* __unnamed000)
    {
        bool _Result;
        _Result = ((ohz(__unnamed000) == 0) ? 1 : 0) != 0;
        return _Result;
    }
    
    /// <summary>
    /// Removes the final CompositionTargetPass pointer through ojy and steps last back by one. An
    /// empty container is left alone.
    /// </summary>
    internal static void oib(std.bfg* __unnamed000)
    {
        if (!oia(__unnamed000))
        {
            ojy(__unnamed000, *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 16) - 1, *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 16));
            *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 16) = *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 16) - 1;
        }
    }

    /// <summary>
    /// Sets up a std.bfh by handing it to oij as a std.bfk, which detaches it and nulls its
    /// pointer.
    /// </summary>
    internal static std.bfh* oif(std.bfh* __unnamed000)
    {
        oij(((std.bfk*) __unnamed000));
        return __unnamed000;
    }
    
    /// <summary>
    /// Advances a std.bfh by one through oik's checked increment.
    /// </summary>
    internal static std.bfh* oig(std.bfh* __unnamed000)
    {
        oik(((std.bfk*) __unnamed000));
        std.bfh* _Result = __unnamed000;
        return _Result;
    }
    
    /// <summary>
    /// Steps a std.bfh back by one through oil's checked decrement.
    /// </summary>
    internal static std.bfh* oih(std.bfh* __unnamed000)
    {
        oil(((std.bfk*) __unnamed000));
        std.bfh* _Result = __unnamed000;
        return _Result;
    }
    
    /// <summary>
    /// Gives an iterator a detached, null state: oiz resets its base part, and then the element
    /// pointer at offset 4 is cleared.
    /// </summary>
    internal static std.bfk* oij(std.bfk* __unnamed000)
    {
        oiz(((std.bfy*) __unnamed000));
        *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 4) = null;
        return __unnamed000;
    }
    
    /// <summary>
    /// Checked increment: the iterator must be valid and strictly below last before it moves one
    /// element forward.
    /// </summary>
    internal static std.bfk* oik(std.bfk* __unnamed000)
    {
        {
            // An iterator rejected by gis triggers _invalid_parameter_noinfo.
            if (!gis((std._Iterator_base_aux*) __unnamed000))
                _invalid_parameter_noinfo();
            // Stepping past last is refused. An iterator already at last fails this test.
            if ((uint) (*(int*)(((int) __unnamed000) + 4)) >= (uint) (*(int*)(((int) gir((std._Iterator_base_aux*) __unnamed000)) + 16)))
                _invalid_parameter_noinfo();
        }
        *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 4) = *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 4) + 1;
        std.bfk* _Result = __unnamed000;
        return _Result;
    }
    
    /// <summary>
    /// Checked decrement: the pointer must lie strictly above the word at offset 12 of gir's result
    /// (the container's first). An iterator at first therefore cannot step back.
    /// </summary>
    internal static std.bfk* oil(std.bfk* __unnamed000)
    {
        {
            if (!gis((std._Iterator_base_aux*) __unnamed000))
                _invalid_parameter_noinfo();
            if ((uint) (*(int*)(((int) __unnamed000) + 4)) <= (uint) (*(int*)(((int) gir((std._Iterator_base_aux*) __unnamed000)) + 12)))
                _invalid_parameter_noinfo();
        }
        *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 4) = *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 4) - 1;
        std.bfk* _Result = __unnamed000;
        return _Result;
    }
    
    /// <summary>
    /// Compares two iterators for equality, after gis confirms the left one and gip checks it
    /// against _Right. Equality means identical element pointers.
    /// </summary>
    internal static bool oim(std.bfk* __unnamed000, std.bfk* _Right)
    {
        {
            if (!gis((std._Iterator_base_aux*) __unnamed000) || !gip((std._Iterator_base_aux*) __unnamed000, (std._Iterator_base_aux*) _Right))
                _invalid_parameter_noinfo();
        }
        bool _Result;
        _Result = ((*(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 4) == *(Ogre.CompositionTargetPass***) (((int) _Right) + 4)) ? 1 : 0) != 0;
        return _Result;
    }
    
    /// <summary>
    /// Sets up a std.bfj by treating it as a std.bfl and calling oir, which leaves it detached with
    /// a null pointer.
    /// </summary>
    internal static std.bfj* oin(std.bfj* __unnamed000)
    {
        oir((std.bfl*) __unnamed000);
        return __unnamed000;
    }
    
    /// <summary>
    /// Advances a std.bfj by one through ois.
    /// </summary>
    internal static std.bfj* oio(std.bfj* __unnamed000)
    {
        ois((std.bfl*) __unnamed000);
        std.bfj* _Result = __unnamed000;
        return _Result;
    }
    
    /// <summary>
    /// Steps a std.bfj back by one through oit.
    /// </summary>
    internal static std.bfj* oip(std.bfj* __unnamed000)
    {
        oit((std.bfl*) __unnamed000);
        std.bfj* _Result = __unnamed000;
        return _Result;
    }
    
    /// <summary>
    /// Resets the base part through oja and clears the element pointer at offset 4.
    /// </summary>
    internal static std.bfl* oir(std.bfl* __unnamed000)
    {
        oja(((std.bfz*) __unnamed000));
        *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 4) = null;
        return __unnamed000;
    }
    
    /// <summary>
    /// Checked increment for TextureDefinition iterators: the iterator must pass gis and lie below
    /// last, and it then moves forward by one element (4 bytes).
    /// </summary>
    internal static std.bfl* ois(std.bfl* __unnamed000)
    {
        {
            if (!gis((std._Iterator_base_aux*) __unnamed000))
                _invalid_parameter_noinfo();
            if ((uint) (*(int*)(((int) __unnamed000) + 4)) >= (uint) (*(int*)(((int) gir((std._Iterator_base_aux*) __unnamed000)) + 16)))
                _invalid_parameter_noinfo();
        }
        *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 4) = *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 4) + 1;
        std.bfl* _Result = __unnamed000;
        return _Result;
    }
    
    /// <summary>
    /// Checked decrement: the iterator must pass gis and lie above first, and it then moves back by
    /// one element.
    /// </summary>
    internal static std.bfl* oit(std.bfl* __unnamed000)
    {
        {
            if (!gis((std._Iterator_base_aux*) __unnamed000))
                _invalid_parameter_noinfo();
            if ((uint) (*(int*)(((int) __unnamed000) + 4)) <= (uint) (*(int*)(((int) gir((std._Iterator_base_aux*) __unnamed000)) + 12)))
                _invalid_parameter_noinfo();
        }
        *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 4) = *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 4) - 1;
        std.bfl* _Result = __unnamed000;
        return _Result;
    }
    
    /// <summary>
    /// Equality after the gis and gip checks. The result is true only when both iterators hold the
    /// same element pointer.
    /// </summary>
    internal static bool oiu(std.bfl* __unnamed000, std.bfl* _Right)
    {
        {
            if (!gis((std._Iterator_base_aux*) __unnamed000) || !gip((std._Iterator_base_aux*) __unnamed000, (std._Iterator_base_aux*) _Right))
                _invalid_parameter_noinfo();
        }
        bool _Result;
        _Result = ((*(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 4) == *(Ogre.CompositionTechnique.TextureDefinition***) (((int) _Right) + 4)) ? 1 : 0) != 0;
        return _Result;
    }

    /// <summary>
    /// Hands the iterator, as std.bgc, to ojr.
    /// </summary>
    internal static void oix(std.bft* _It)
    {
        ojr(((std.bgc*) _It));
        return;
    }
    
    /// <summary>
    /// Hands the iterator, as std.bgd, to okc.
    /// </summary>
    internal static void oiy(std.bfx* _It)
    {
        okc(((std.bgd*) _It));
        return;
    }
    
    /// <summary>
    /// oiz, oja, ojb and ojc form a chain of casts that ends in gio on the iterator base, and each
    /// returns its argument.
    /// </summary>
    internal static std.bfy* oiz(std.bfy* __unnamed000)
    {
        ojb(((std.bga*) __unnamed000));
        return __unnamed000;
    }
    
    internal static std.bfz* oja(std.bfz* __unnamed000)
    {
        ojc(((std.bgb*) __unnamed000));
        return __unnamed000;
    }
    
    internal static std.bga* ojb(std.bga* __unnamed000)
    {
        gio(((std._Iterator_base_aux*) __unnamed000));
        return __unnamed000;
    }
    
    internal static std.bgb* ojc(std.bgb* __unnamed000)
    {
        gio(((std._Iterator_base_aux*) __unnamed000));
        return __unnamed000;
    }

    /// <summary>
    /// Passes _Ptr, _Count, _Val and the allocator at offset 8 to olh. The result is _Ptr advanced
    /// by _Count elements, e.g. _Ptr 0x3000 and _Count 3 give 0x300C.
    /// </summary>
    internal static Ogre.CompositionPass** ojf(std.bet* __unnamed000, Ogre.CompositionPass** _Ptr, uint _Count, Ogre.CompositionPass** _Val)
    {
        olh(_Ptr, _Count, _Val, ((std.bey*)(((int) __unnamed000) + 8)));
        Ogre.CompositionPass** _Result = _Ptr + (int) _Count;
        return _Result;
    }

    /// <summary>
    /// Returns the signed distance in elements between two iterators once gis and gip accept them.
    /// For example, left at first + 5 and right at first + 2 give 3, and swapping them gives -3.
    /// </summary>
    internal static int ojj(std.bev* _Left, std.bev* _Right)
    {
        {
            if (!gis((std._Iterator_base_aux*) _Left) || !gip((std._Iterator_base_aux*) _Left, (std._Iterator_base_aux*) _Right))
                _invalid_parameter_noinfo();
        }
        int _Result = (int) (*(Ogre.CompositionPass***) (((int) _Left) + 4) - *(Ogre.CompositionPass***) (((int) _Right) + 4));
        return _Result;
    }
    
    /// <summary>
    /// Returns the largest element count the allocator at offset 8 allows, which comes from okn.
    /// </summary>
    internal static uint ojl(std.bfi* __unnamed000)
    {
        uint _Result = okn(((std.bfq*)(((int) __unnamed000) + 8)));
        return _Result;
    }
    
    /// <summary>
    /// Reserves room for exactly _Capacity elements in a container that is treated as empty. All
    /// three range words are cleared first, so a zero request returns false and leaves no buffer.
    /// </summary>
    internal static bool ojm(std.bfi* __unnamed000, uint _Capacity)
    {
        *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 12) = null;
        *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 16) = null;
        *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 20) = null;
        bool _Result;
        if (_Capacity == 0)
        {
            _Result = false;
        }
        else
        {
            {
                // Requests above ojl's limit go to ojp. Otherwise oju allocates, and first and
                // last both point at the new block while end marks its capacity.
                if (ojl(__unnamed000) < _Capacity)
                    ojp();
                else
                {
                    *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 12) = oju(((std.bfq*)(((int) __unnamed000) + 8)), _Capacity);
                    *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 16) = *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 12);
                    *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 20) = *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 12) + (int) _Capacity;
                }
            }
            _Result = true;
        }
        return _Result;
    }

    /// <summary>
    /// Passes the range [_First, _Last) and the allocator at offset 8 to olj.
    /// </summary>
    internal static void ojn(std.bfi* __unnamed000, Ogre.CompositionTechnique.TextureDefinition** _First, Ogre.CompositionTechnique.TextureDefinition** _Last)
    {
        olj(_First, _Last, ((std.bfq*)(((int) __unnamed000) + 8)));
    }
    
    /// <summary>
    /// Releases the whole buffer: elements go through ojn, the block is freed with ojt, and the
    /// three range words are nulled. A container that has no buffer only has its words nulled.
    /// </summary>
    internal static void ojo(std.bfi* __unnamed000)
    {
        if (*(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 12) != null)
        {
            ojn(__unnamed000, *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 12), *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 16));
            ojt(((std.bfq*)(((int) __unnamed000) + 8)), *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 12), (uint) (*(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 20) - *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 12)));
        }
        *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 12) = null;
        *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 16) = null;
        *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 20) = null;
    }
    
    /// <summary>
    /// Returns _Right itself.
    /// </summary>
    internal static std.bfq* ojs(std.bfq* _Right)
    {
        std.bfq* _Result = _Right;
        return _Result;
    }
    
    /// <summary>
    /// Takes two allocator objects and returns the first one without copying anything from _Right.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static std.bfq* ojs(std.bfq* __unnamed000, std.bfq* _Right)
    {
        std.bfq* _Result = __unnamed000;
        return _Result;
    }
    
    /// <summary>
    /// Frees the block at _Ptr with delete.
    /// </summary>
    internal static void ojt(std.bfq* __unnamed000, Ogre.CompositionTechnique.TextureDefinition** _Ptr, uint __unnamed001)
    {
        delete((void*) _Ptr);
    }
    
    /// <summary>
    /// Allocates through olk with the element count and a second argument of 0.
    /// </summary>
    internal static Ogre.CompositionTechnique.TextureDefinition** oju(std.bfq* fakethis, uint _Count)
    {
        Ogre.CompositionTechnique.TextureDefinition** _Result = olk(_Count, 0);
        return _Result;
    }
    
    /// <summary>
    /// Returns the element limit from okp for the allocator at offset 8.
    /// </summary>
    internal static uint ojw(std.bfg* __unnamed000)
    {
        uint _Result = okp(((std.bfu*)(((int) __unnamed000) + 8)));
        return _Result;
    }
    
    /// <summary>
    /// Reserves exactly _Capacity slots for CompositionTargetPass pointers in the same way as ojm.
    /// The range words are cleared first, zero returns false, requests above ojw go to oka, and
    /// otherwise okf allocates and first = last, end = first + _Capacity.
    /// </summary>
    internal static bool ojx(std.bfg* __unnamed000, uint _Capacity)
    {
        *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 12) = null;
        *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 16) = null;
        *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 20) = null;
        bool _Result;
        if (_Capacity == 0)
        {
            _Result = false;
        }
        else
        {
            {
                if (ojw(__unnamed000) < _Capacity)
                    oka();
                else
                {
                    *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 12) = okf(((std.bfu*)(((int) __unnamed000) + 8)), _Capacity);
                    *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 16) = *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 12);
                    *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 20) = *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 12) + (int) _Capacity;
                }
            }
            _Result = true;
        }
        return _Result;
    }

    /// <summary>
    /// Passes [_First, _Last) and the allocator at offset 8 to olm.
    /// </summary>
    internal static void ojy(std.bfg* __unnamed000, Ogre.CompositionTargetPass** _First, Ogre.CompositionTargetPass** _Last)
    {
        olm(_First, _Last, ((std.bfu*)(((int) __unnamed000) + 8)));
    }
    
    /// <summary>
    /// Releases all storage as ojo does: ojy handles the elements, oke frees the block, and all
    /// three range words are then nulled.
    /// </summary>
    internal static void ojz(std.bfg* __unnamed000)
    {
        if (*(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 12) != null)
        {
            ojy(__unnamed000, *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 12), *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 16));
            oke(((std.bfu*)(((int) __unnamed000) + 8)), *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 12), (uint) (*(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 20) - *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 12)));
        }
        *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 12) = null;
        *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 16) = null;
        *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 20) = null;
    }
    
    /// <summary>
    /// okd and its two-argument overload each return one of their pointer arguments unchanged.
    /// </summary>
    internal static std.bfu* okd(std.bfu* _Right)
    {
        std.bfu* _Result = _Right;
        return _Result;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal static std.bfu* okd(std.bfu* __unnamed000, std.bfu* _Right)
    {
        std.bfu* _Result = __unnamed000;
        return _Result;
    }
    
    /// <summary>
    /// Frees the block at _Ptr with delete.
    /// </summary>
    internal static void oke(std.bfu* __unnamed000, Ogre.CompositionTargetPass** _Ptr, uint __unnamed001)
    {
        delete((void*) _Ptr);
    }
    
    /// <summary>
    /// Allocates through oln with the count and 0.
    /// </summary>
    internal static Ogre.CompositionTargetPass** okf(std.bfu* fakethis, uint _Count)
    {
        Ogre.CompositionTargetPass** _Result = oln(_Count, 0);
        return _Result;
    }

    /// <summary>
    /// Builds a std.bfh at _Ptr by passing it to oij as a std.bfk, together with the owning
    /// container.
    /// </summary>
    internal static std.bfh* oif(std.bfh* __unnamed000, Ogre.CompositionTargetPass** _Ptr, std._Container_base_aux* _Pvector)
    {
        oij(((std.bfk*) __unnamed000), _Ptr, _Pvector);
        std.bfh* _Result = (std.bfh*) __unnamed000;
        return _Result;
    }

    /// <summary>
    /// Shifts a std.bfh by _Off elements through okq's checked move.
    /// </summary>
    internal static std.bfh* okg(std.bfh* __unnamed001, int _Off)
    {
        okq(((std.bfk*) __unnamed001), _Off);
        std.bfh* _Result = __unnamed001;
        return _Result;
    }
    
    /// <summary>
    /// Attaches the iterator to _Pvector at position _Ptr. Any old attachment is reset first, and
    /// the position is stored only after the range check.
    /// </summary>
    internal static std.bfk* oij(std.bfk* __unnamed000, Ogre.CompositionTargetPass** _Ptr, std._Container_base_aux* _Pvector)
    {
        oiz(((std.bfy*) __unnamed000));
        {
            // _Pvector must not be null, and _Ptr must lie within first..last inclusive, read from
            // offsets 12 and 16. For a range 0x1000..0x1010, pointers 0x1000 through 0x1010 pass
            // and 0x1014 fails.
            if (((_Pvector == null) || ((uint) (*(int*)(((int) _Pvector) + 12)) > (uint) (_Ptr) || (uint) (_Ptr) > (uint) (*(int*)(((int) _Pvector) + 16)))))
                _invalid_parameter_noinfo();
        }
        gil(((std._Iterator_base_aux*) __unnamed000), _Pvector);
        *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 4) = _Ptr;
        return __unnamed000;
    }

    /// <summary>
    /// Inequality, which is the negation of oim and so runs the same validity checks.
    /// </summary>
    internal static bool okh(std.bfk* __unnamed000, std.bfk* _Right)
    {
        bool _Result;
        _Result = ((!oim(__unnamed000, _Right)) ? 1 : 0) != 0;
        return _Result;
    }

    /// <summary>
    /// Builds a std.bfj at _Ptr through oir's checked attach.
    /// </summary>
    internal static std.bfj* oin(std.bfj* __unnamed000, Ogre.CompositionTechnique.TextureDefinition** _Ptr, std._Container_base_aux* _Pvector)
    {
        oir(((std.bfl*) __unnamed000), _Ptr, _Pvector);
        std.bfj* _Result = __unnamed000;
        return _Result;
    }

    /// <summary>
    /// Shifts a std.bfj by _Off elements through okr.
    /// </summary>
    internal static std.bfj* oki(std.bfj* __unnamed000, int _Off)
    {
        okr(((std.bfl*) __unnamed000), _Off);
        std.bfj* _Result = __unnamed000;
        return _Result;
    }

    /// <summary>
    /// Attaches a TextureDefinition iterator after resetting it. _Ptr must fall within the
    /// container's first..last, both ends included, and a null _Pvector fails.
    /// </summary>
    internal static std.bfl* oir(std.bfl* __unnamed000, Ogre.CompositionTechnique.TextureDefinition** _Ptr, std._Container_base_aux* _Pvector)
    {
        oja(((std.bfz*) __unnamed000));
        {
            if (((_Pvector == null) || ((uint) (*(int*)(((int) _Pvector) + 12)) > (uint) (_Ptr) || (uint) (_Ptr) > (uint) (*(int*)(((int) _Pvector) + 16)))))
                _invalid_parameter_noinfo();
        }
        gil(((std._Iterator_base_aux*) __unnamed000), _Pvector);
        *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 4) = _Ptr;
        return __unnamed000;
    }

    /// <summary>
    /// Returns the negation of oiu.
    /// </summary>
    internal static bool okj(std.bfl* __unnamed000, std.bfl* _Right)
    {
        bool _Result;
        _Result = ((!oiu(__unnamed000, _Right)) ? 1 : 0) != 0;
        return _Result;
    }

    /// <summary>
    /// Moves the iterator back by _Off, using ofj with the negated offset.
    /// </summary>
    internal static std.beu* okk(std.beu* __unnamed000, int _Off)
    {
        std.beu* _Result = ofj(__unnamed000, -_Off);
        return _Result;
    }

    /// <summary>
    /// Moves the iterator back by _Off, using ofn with -_Off.
    /// </summary>
    internal static std.bev* okl(std.bev* __unnamed000, int _Off)
    {
        std.bev* _Result = ofn(__unnamed000, -_Off);
        return _Result;
    }

    /// <summary>
    /// The int-to-uint comparison is done in long, so 1073741823 &lt; 1 is false and 1073741823 is
    /// returned.
    /// </summary>
    internal static uint okn(std.bfq* fakethis)
    {
        return ((int)(1073741823) < ((uint) (1)) ? ((uint) (1)) : ((uint) (1073741823)));
    }

    /// <summary>
    /// Returns 1073741823, the same limit as okn.
    /// </summary>
    internal static uint okp(std.bfu* fakethis)
    {
        return ((int)(1073741823) < ((uint) (1)) ? ((uint) (1)) : ((uint) (1073741823)));
    }

    /// <summary>
    /// Checked move by _Off elements. The new address, the current pointer plus _Off * 4 bytes,
    /// must stay within first..last inclusive.
    /// </summary>
    internal static std.bfk* okq(std.bfk* __unnamed000, int _Off)
    {
        {
            if (!gis((std._Iterator_base_aux*) __unnamed000))
                _invalid_parameter_noinfo();
            // With a range 0x1000..0x1010 and the pointer at 0x1008, _Off 2 reaches 0x1010 and
            // passes, _Off 3 gives 0x1014 and fails, and _Off -3 gives 0x1000 and passes.
            if ((uint) (*(int*)(((int) __unnamed000) + 4) + (int) (_Off * 4)) > (uint) (*(int*)(((int) gir((std._Iterator_base_aux*) __unnamed000)) + 16)) || (uint) (*(int*)(((int) __unnamed000) + 4) + (int) (_Off * 4)) < (uint) (*(int*)(((int) gir((std._Iterator_base_aux*) __unnamed000)) + 12)))
                _invalid_parameter_noinfo();
        }
        *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 4) = *(Ogre.CompositionTargetPass***) (((int) __unnamed000) + 4) + _Off;
        std.bfk* _Result = __unnamed000;
        return _Result;
    }
    
    /// <summary>
    /// Same checked move as okq for TextureDefinition iterators: the target address must stay
    /// within first..last, and the pointer then moves by _Off elements.
    /// </summary>
    internal static std.bfl* okr(std.bfl* __unnamed000, int _Off)
    {
        {
            if (!gis((std._Iterator_base_aux*) __unnamed000))
                _invalid_parameter_noinfo();
            if ((uint) (*(int*)(((int) __unnamed000) + 4) + (int) (_Off * 4)) > (uint) (*(int*)(((int) gir((std._Iterator_base_aux*) __unnamed000)) + 16)) || (uint) (*(int*)(((int) __unnamed000) + 4) + (int) (_Off * 4)) < (uint) (*(int*)(((int) gir((std._Iterator_base_aux*) __unnamed000)) + 12)))
                _invalid_parameter_noinfo();
        }
        *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 4) = *(Ogre.CompositionTechnique.TextureDefinition***) (((int) __unnamed000) + 4) + _Off;
        std.bfl* _Result = __unnamed000;
        return _Result;
    }
    
    /// <summary>
    /// Reads the Ogre.CompositionPass* held in *value and converts it to Mogre.CompositionPass.
    /// </summary>
    internal static Mogre.CompositionPass oks(Ogre.CompositionPass** value)
    {
        Mogre.CompositionPass _Result = *value;
        return _Result;
    }
    
    /// <summary>
    /// Converts the managed value back to an Ogre.CompositionPass* with an explicit cast.
    /// </summary>
    internal static Ogre.CompositionPass* okt(Mogre.CompositionPass value)
    {
        Ogre.CompositionPass* _Result = ((Ogre.CompositionPass*) value);
        return _Result;
    }

    /// <summary>
    /// Passes [_First, _Last), the destination _Ptr and the allocator at offset 8 to olu and
    /// returns its result. ohh uses this returned position as the new last.
    /// </summary>
    internal static Ogre.CompositionTechnique.TextureDefinition** okv(std.bfi* fakethis, Ogre.CompositionTechnique.TextureDefinition** _First, Ogre.CompositionTechnique.TextureDefinition** _Last, Ogre.CompositionTechnique.TextureDefinition** _Ptr)
    {
        Ogre.CompositionTechnique.TextureDefinition** _Result = olu(_First, _Last, _Ptr, ((std.bfq*)(((int) fakethis) + 8)));
        return _Result;
    }

    /// <summary>
    /// Like okv, but takes iterators by value and calls olv.
    /// </summary>
    internal static Ogre.CompositionTechnique.TextureDefinition** okw(std.bfi* fakethis, std.bfj _First, std.bfj _Last, Ogre.CompositionTechnique.TextureDefinition** _Ptr)
    {
        Ogre.CompositionTechnique.TextureDefinition** _Result = olv(_First, _Last, _Ptr, ((std.bfq*)(((int) fakethis) + 8)));
        return _Result;
    }
    
    /// <summary>
    /// okx and olc report true for any pair of allocator objects.
    /// </summary>
    internal static bool okx(std.bfq* fakethis, std.bfq* _Right)
    {
        bool _Result = true;
        return _Result;
    }
    
    /// <summary>
    /// Exchanges the pointers stored at _Left and _Right. The swap is skipped when both addresses
    /// are the same.
    /// </summary>
    internal static void oky(Ogre.CompositionTechnique.TextureDefinition*** _Left, Ogre.CompositionTechnique.TextureDefinition*** _Right)
    {
        if (_Left != _Right)
        {
            Ogre.CompositionTechnique.TextureDefinition** _Tmp = *(Ogre.CompositionTechnique.TextureDefinition***) (((int) _Left) + 0);
            *(Ogre.CompositionTechnique.TextureDefinition***) (((int) _Left) + 0) = *(Ogre.CompositionTechnique.TextureDefinition***) (((int) _Right) + 0);
            *(Ogre.CompositionTechnique.TextureDefinition***) (((int) _Right) + 0) = _Tmp;
        }
    }
    
    /// <summary>
    /// Passes the range, destination and allocator at offset 8 to oma. ohu assigns the result to
    /// last.
    /// </summary>
    internal static Ogre.CompositionTargetPass** ola(std.bfg* fakethis, Ogre.CompositionTargetPass** _First, Ogre.CompositionTargetPass** _Last, Ogre.CompositionTargetPass** _Ptr)
    {
        Ogre.CompositionTargetPass** _Result = oma(_First, _Last, _Ptr, ((std.bfu*)(((int) fakethis) + 8)));
        return _Result;
    }

    /// <summary>
    /// Takes std.bfh iterators by value and passes them on to omb with the allocator at offset 8.
    /// </summary>
    internal static Ogre.CompositionTargetPass** olb(std.bfg* fakethis, std.bfh _First, std.bfh _Last, Ogre.CompositionTargetPass** _Ptr)
    {
        Ogre.CompositionTargetPass** _Result = omb(_First, _Last, _Ptr, ((std.bfu*)(((int) fakethis) + 8)));
        return _Result;
    }
    
    internal static bool olc(std.bfu* fakethis, std.bfu* _Right)
    {
        bool _Result = true;
        return _Result;
    }
    
    /// <summary>
    /// Swaps two CompositionTargetPass** slots, except when both arguments name the same slot.
    /// </summary>
    internal static void old(Ogre.CompositionTargetPass*** _Left, Ogre.CompositionTargetPass*** _Right)
    {
        if (_Left != _Right)
        {
            Ogre.CompositionTargetPass** _Tmp = *(Ogre.CompositionTargetPass***) (((int) _Left) + 0);
            *(Ogre.CompositionTargetPass***) (((int) _Left) + 0) = *(Ogre.CompositionTargetPass***) (((int) _Right) + 0);
            *(Ogre.CompositionTargetPass***) (((int) _Right) + 0) = _Tmp;
        }
    }

    /// <summary>
    /// Passes the CompositionPass range and the allocator at offset 8 of the std.bet to omc.
    /// </summary>
    internal static Ogre.CompositionPass** ole(std.bet* fakethis, Ogre.CompositionPass** _First, Ogre.CompositionPass** _Last, Ogre.CompositionPass** _Ptr)
    {
        Ogre.CompositionPass** _Result = omc(_First, _Last, _Ptr, ((std.bey*)(((int) fakethis) + 8)));
        return _Result;
    }
}
