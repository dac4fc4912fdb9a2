internal partial class Module1 {
    /// <summary>
    /// Forwards the start pointer, count and fill value to wot. The allocator pointer and both tag
    /// parameters are never read; they only select this overload for RenderSystem pointer ranges.
    /// </summary>
    internal static unsafe void wnv(Ogre.RenderSystem** _First, uint _Count, Ogre.RenderSystem** _Val, std.cpq *__unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005) {
        wot(_First, _Count, _Val);
    }

    internal static unsafe void wmg(Ogre.Plugin** _First, Ogre.Plugin** _Last, std.cpu *_Al, std._Scalar_ptr_iterator_tag __unnamed003) {
    }
    /// <summary>
    /// Writes *_Val into each slot from _First up to but not including _Last. _Val is dereferenced
    /// again on every pass, and an empty range (_First equal to _Last) writes nothing.
    /// </summary>
    internal static unsafe void wny(Ogre.Plugin** _First, Ogre.Plugin** _Last, Ogre.Plugin** _Val) {
        for (; _First != _Last; ++_First) {
            *_First = *_Val;
        }
    }

    /// <summary>
    /// Returns a default _Undefined_move_tag whatever the iterator holds. Overloads that take this
    /// tag, such as wol, are therefore the ones chosen for Plugin pointer ranges.
    /// </summary>
    internal static unsafe std._Undefined_move_tag wnz(Ogre.Plugin*** iterator) {
        std._Undefined_move_tag result = default(std._Undefined_move_tag);
        std._Undefined_move_tag tag = default(std._Undefined_move_tag);
        result = tag;
        return result;
    }

    /// <summary>
    /// Forwards to woy in the same way wnv forwards to wot, but for Plugin pointers. The allocator
    /// and tags are not read.
    /// </summary>
    internal static unsafe void wob(Ogre.Plugin** _First, uint _Count, Ogre.Plugin** _Val, std.cpu *__unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005) {
        woy(_First, _Count, _Val);
    }

    /// <summary>
    /// Returns the raw pointer stored at _It. The tag argument only marks iterators that are
    /// already in native pointer form.
    /// </summary>
    internal static unsafe Ogre.SceneManagerMetaData** wmx(Ogre.SceneManagerMetaData*** _It, std._Unchanged_checked_iterator_base_type_tag __unnamed001) {
        Ogre.SceneManagerMetaData** result = *_It;
        return result;
    }

    /// <summary>
    /// Copies the SceneManagerMetaData pointers in [_First, _Last) to _Dest and returns the
    /// position just past the last written slot. The allocator and tags are not read.
    /// </summary>
    internal static unsafe Ogre.SceneManagerMetaData** woc(Ogre.SceneManagerMetaData** _First, Ogre.SceneManagerMetaData** _Last, Ogre.SceneManagerMetaData** _Dest, std.cpm *__unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005) {
        // Counts elements, not bytes, because pointer subtraction on SceneManagerMetaData**
        // divides by the element size. A range of three pointers gives count 3.
        uint count = (uint)(_Last - _First);
        Ogre.SceneManagerMetaData** end = (_Dest + count);
        if (count > 0) {
            // Each element is a 4-byte pointer, so count * 4 bytes are moved and the destination
            // size passed equals the source size. memmove_s allows the ranges to overlap. For
            // count 3, 12 bytes move and _Dest + 3 is returned; an empty range skips the call and
            // returns _Dest.
            memmove_s((void*)_Dest, count * 4, (void*)_First, count * 4);
        }
        Ogre.SceneManagerMetaData** result = end;
        return result;
    }

    /// <summary>
    /// Turns a checked iterator into its raw pointer. The call passes a
    /// _Different_checked_iterator_base_type_tag, which routes through woz to wpj.
    /// </summary>
    internal static unsafe Ogre.SceneManagerMetaData** wod(std.coz *_It) {
        Ogre.SceneManagerMetaData** result = default(Ogre.SceneManagerMetaData**);
        std._Different_checked_iterator_base_type_tag tag = default(std._Different_checked_iterator_base_type_tag);
        result = woz(_It, tag);
        return result;
    }

    /// <summary>
    /// Like wnz but for SceneManagerMetaData iterators: it always returns a default
    /// _Undefined_move_tag so that wof is the overload picked.
    /// </summary>
    internal static unsafe std._Undefined_move_tag woe(Ogre.SceneManagerMetaData*** iterator) {
        std._Undefined_move_tag result = default(std._Undefined_move_tag);
        std._Undefined_move_tag tag = default(std._Undefined_move_tag);
        result = tag;
        return result;
    }

    /// <summary>
    /// Neither tag is read. The copy is done by wnb with the allocator, and its returned pointer is
    /// passed straight back.
    /// </summary>
    internal static unsafe Ogre.SceneManagerMetaData** wof(Ogre.SceneManagerMetaData** _First, Ogre.SceneManagerMetaData** _Last, Ogre.SceneManagerMetaData** _Dest, std.cpm *_Al, std._Undefined_move_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005) {
        Ogre.SceneManagerMetaData** result = default(Ogre.SceneManagerMetaData**);
        result = wnb(_First, _Last, _Dest, _Al);
        return result;
    }

    /// <summary>
    /// Returns the raw RenderSystem pointer held at _It. The tag only picks this overload.
    /// </summary>
    internal static unsafe Ogre.RenderSystem** wnd(Ogre.RenderSystem*** _It, std._Unchanged_checked_iterator_base_type_tag __unnamed001) {
        Ogre.RenderSystem** result = *_It;
        return result;
    }

    /// <summary>
    /// Copies [_First, _Last) of RenderSystem pointers forward to _Dest, 4 bytes per element, and
    /// returns _Dest + count. For example, 2 elements move 8 bytes and return _Dest + 2. An empty
    /// range calls nothing and returns _Dest.
    /// </summary>
    internal static unsafe Ogre.RenderSystem** wog(Ogre.RenderSystem** _First, Ogre.RenderSystem** _Last, Ogre.RenderSystem** _Dest, std.cpq *__unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005) {
        uint count = (uint)(_Last - _First);
        Ogre.RenderSystem** end = (_Dest + count);
        if (count > 0) {
            memmove_s((void*)_Dest, count * 4, (void*)_First, count * 4);
        }
        Ogre.RenderSystem** result = end;
        return result;
    }

    /// <summary>
    /// Unwraps a checked RenderSystem iterator through wpa and wpn. The result is the pointer
    /// stored inside the iterator.
    /// </summary>
    internal static unsafe Ogre.RenderSystem** woh(std.cpj *_It) {
        Ogre.RenderSystem** result = default(Ogre.RenderSystem**);
        std._Different_checked_iterator_base_type_tag tag = default(std._Different_checked_iterator_base_type_tag);
        result = wpa(_It, tag);
        return result;
    }

    /// <summary>
    /// The copy is delegated to wnh with the allocator. The move tag and range tag serve only for
    /// overload selection.
    /// </summary>
    internal static unsafe Ogre.RenderSystem** woi(Ogre.RenderSystem** _First, Ogre.RenderSystem** _Last, Ogre.RenderSystem** _Dest, std.cpq *_Al, std._Undefined_move_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005) {
        Ogre.RenderSystem** result = default(Ogre.RenderSystem**);
        result = wnh(_First, _Last, _Dest, _Al);
        return result;
    }

    /// <summary>
    /// Returns the raw Plugin pointer stored at _It without changing it.
    /// </summary>
    internal static unsafe Ogre.Plugin** wnj(Ogre.Plugin*** _It, std._Unchanged_checked_iterator_base_type_tag __unnamed001) {
        Ogre.Plugin** result = *_It;
        return result;
    }

    /// <summary>
    /// Copies Plugin pointers forward with memmove_s and returns the end of the destination range.
    /// It behaves the same as wog, moving count * 4 bytes.
    /// </summary>
    internal static unsafe Ogre.Plugin** woj(Ogre.Plugin** _First, Ogre.Plugin** _Last, Ogre.Plugin** _Dest, std.cpu *__unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005) {
        uint count = (uint)(_Last - _First);
        Ogre.Plugin** end = (_Dest + count);
        if (count > 0) {
            memmove_s((void*)_Dest, count * 4, (void*)_First, count * 4);
        }
        Ogre.Plugin** result = end;
        return result;
    }

    /// <summary>
    /// Unwraps a checked Plugin iterator through wpb and wpl. This yields the pointer held at
    /// offset 4 of the iterator.
    /// </summary>
    internal static unsafe Ogre.Plugin** wok(std.cpg *_It) {
        Ogre.Plugin** result = default(Ogre.Plugin**);
        std._Different_checked_iterator_base_type_tag tag = default(std._Different_checked_iterator_base_type_tag);
        result = wpb(_It, tag);
        return result;
    }

    /// <summary>
    /// Delegates the copy to wnn together with the allocator and returns wnn's result. The tags are
    /// not read.
    /// </summary>
    internal static unsafe Ogre.Plugin** wol(Ogre.Plugin** _First, Ogre.Plugin** _Last, Ogre.Plugin** _Dest, std.cpu *_Al, std._Undefined_move_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005) {
        Ogre.Plugin** result = default(Ogre.Plugin**);
        result = wnn(_First, _Last, _Dest, _Al);
        return result;
    }

    /// <summary>
    /// Unwraps this checked SceneManagerMetaData iterator type through wpc and wpk.
    /// </summary>
    internal static unsafe Ogre.SceneManagerMetaData** wom(std.cpa *_It) {
        Ogre.SceneManagerMetaData** result = default(Ogre.SceneManagerMetaData**);
        std._Different_checked_iterator_base_type_tag tag = default(std._Different_checked_iterator_base_type_tag);
        result = wpc(_It, tag);
        return result;
    }

    /// <summary>
    /// Returns a default _Scalar_ptr_iterator_tag without reading either argument. This steers
    /// callers toward the memmove-based copy overloads such as woo.
    /// </summary>
    internal static unsafe std._Scalar_ptr_iterator_tag won(std.cpa *checkedIterator, Ogre.SceneManagerMetaData*** iterator) {
        std._Scalar_ptr_iterator_tag result = default(std._Scalar_ptr_iterator_tag);
        std._Scalar_ptr_iterator_tag tag = default(std._Scalar_ptr_iterator_tag);
        result = tag;
        return result;
    }

    /// <summary>
    /// A forward copy with memmove_s, identical in behaviour to woc. It returns _Dest advanced by
    /// the number of elements moved.
    /// </summary>
    internal static unsafe Ogre.SceneManagerMetaData** woo(Ogre.SceneManagerMetaData** _First, Ogre.SceneManagerMetaData** _Last, Ogre.SceneManagerMetaData** _Dest, std.cpm *__unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005) {
        uint count = (uint)(_Last - _First);
        Ogre.SceneManagerMetaData** end = (_Dest + count);
        if (count > 0) {
            memmove_s((void*)_Dest, count * 4, (void*)_First, count * 4);
        }
        Ogre.SceneManagerMetaData** result = end;
        return result;
    }

    /// <summary>
    /// Unwraps a checked RenderSystem iterator of this type through wpd and wpo.
    /// </summary>
    internal static unsafe Ogre.RenderSystem** wop(std.cpk *_It) {
        Ogre.RenderSystem** result = default(Ogre.RenderSystem**);
        std._Different_checked_iterator_base_type_tag tag = default(std._Different_checked_iterator_base_type_tag);
        result = wpd(_It, tag);
        return result;
    }

    /// <summary>
    /// Returns a default scalar-pointer tag whatever the arguments are. Callers use it to pick the
    /// raw-copy overloads such as wor.
    /// </summary>
    internal static unsafe std._Scalar_ptr_iterator_tag woq(std.cpk *checkedIterator, Ogre.RenderSystem*** iterator) {
        std._Scalar_ptr_iterator_tag result = default(std._Scalar_ptr_iterator_tag);
        std._Scalar_ptr_iterator_tag tag = default(std._Scalar_ptr_iterator_tag);
        result = tag;
        return result;
    }

    /// <summary>
    /// Forward copy of RenderSystem pointers. It moves count * 4 bytes and returns _Dest + count.
    /// </summary>
    internal static unsafe Ogre.RenderSystem** wor(Ogre.RenderSystem** _First, Ogre.RenderSystem** _Last, Ogre.RenderSystem** _Dest, std.cpq *__unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005) {
        uint count = (uint)(_Last - _First);
        Ogre.RenderSystem** end = (_Dest + count);
        if (count > 0) {
            memmove_s((void*)_Dest, count * 4, (void*)_First, count * 4);
        }
        Ogre.RenderSystem** result = end;
        return result;
    }

    /// <summary>
    /// Copies so that the block ends at _Dest rather than starting there. With 3 elements and _Dest
    /// at slot 10, begin is slot 7, 12 bytes land in slots 7 to 9, and slot 7 is returned. The
    /// count is signed, so an empty range skips the move and returns _Dest.
    /// </summary>
    internal static unsafe Ogre.RenderSystem** wos(Ogre.RenderSystem** _First, Ogre.RenderSystem** _Last, Ogre.RenderSystem** _Dest, std.random_access_iterator_tag __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005) {
        int count = (int)(_Last - _First);
        Ogre.RenderSystem** begin = (_Dest - count);
        if (0 < count) {
            memmove_s((void*)begin, (uint)(count * 4), (void*)_First, (uint)(count * 4));
        }
        Ogre.RenderSystem** result = begin;
        return result;
    }

    /// <summary>
    /// Unwraps a checked Plugin iterator of this type through wpg and wpm.
    /// </summary>
    internal static unsafe Ogre.Plugin** wou(std.cph *_It) {
        Ogre.Plugin** result = default(Ogre.Plugin**);
        std._Different_checked_iterator_base_type_tag tag = default(std._Different_checked_iterator_base_type_tag);
        result = wpg(_It, tag);
        return result;
    }

    /// <summary>
    /// Returns a default scalar-pointer tag without reading its arguments. This steers Plugin
    /// copies to wow or wox.
    /// </summary>
    internal static unsafe std._Scalar_ptr_iterator_tag wov(std.cph *checkedIterator, Ogre.Plugin*** iterator) {
        std._Scalar_ptr_iterator_tag result = default(std._Scalar_ptr_iterator_tag);
        std._Scalar_ptr_iterator_tag tag = default(std._Scalar_ptr_iterator_tag);
        result = tag;
        return result;
    }

    /// <summary>
    /// Forward copy of Plugin pointers. It returns the slot after the last element written, or
    /// _Dest unchanged for an empty range.
    /// </summary>
    internal static unsafe Ogre.Plugin** wow(Ogre.Plugin** _First, Ogre.Plugin** _Last, Ogre.Plugin** _Dest, std.cpu *__unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005) {
        uint count = (uint)(_Last - _First);
        Ogre.Plugin** end = (_Dest + count);
        if (count > 0) {
            memmove_s((void*)_Dest, count * 4, (void*)_First, count * 4);
        }
        Ogre.Plugin** result = end;
        return result;
    }

    /// <summary>
    /// Backward-aligned copy of Plugin pointers. The destination block ends at _Dest, and the
    /// function returns its first slot, _Dest - count. For 4 elements that is _Dest - 4, with 16
    /// bytes moved.
    /// </summary>
    internal static unsafe Ogre.Plugin** wox(Ogre.Plugin** _First, Ogre.Plugin** _Last, Ogre.Plugin** _Dest, std.random_access_iterator_tag __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005) {
        int count = (int)(_Last - _First);
        Ogre.Plugin** begin = (_Dest - count);
        if (0 < count) {
            memmove_s((void*)begin, (uint)(count * 4), (void*)_First, (uint)(count * 4));
        }
        Ogre.Plugin** result = begin;
        return result;
    }
    /// <summary>Converts a checked iterator to an iterator to its native type.</summary>
    internal static unsafe Ogre.SceneManagerMetaData** woz(std.coz *_It, std._Different_checked_iterator_base_type_tag __unnamed001) {
        // Delegates to wpj. The tag only selects this overload.
        Ogre.SceneManagerMetaData** result = wpj(_It);
        return result;
    }
    /// <summary>Converts a checked iterator to an iterator to its native type.</summary>
    internal static unsafe Ogre.RenderSystem** wpa(std.cpj *_It, std._Different_checked_iterator_base_type_tag __unnamed001) {
        // Delegates to wpn. This reads the native pointer from offset 4 of the iterator.
        Ogre.RenderSystem** result = wpn(_It);
        return result;
    }
    /// <summary>Converts a checked iterator to an iterator to its native type.</summary>
    internal static unsafe Ogre.Plugin** wpb(std.cpg *_It, std._Different_checked_iterator_base_type_tag __unnamed001) {
        // Delegates to wpl for Plugin iterators of type cpg.
        Ogre.Plugin** result = wpl(_It);
        return result;
    }
    /// <summary>Converts a checked iterator to an iterator to its native type.</summary>
    internal static unsafe Ogre.SceneManagerMetaData** wpc(std.cpa *_It, std._Different_checked_iterator_base_type_tag __unnamed001) {
        // Delegates to wpk for SceneManagerMetaData iterators of type cpa.
        Ogre.SceneManagerMetaData** result = wpk(_It);
        return result;
    }
    /// <summary>Converts a checked iterator to an iterator to its native type.</summary>
    internal static unsafe Ogre.RenderSystem** wpd(std.cpk *_It, std._Different_checked_iterator_base_type_tag __unnamed001) {
        // Delegates to wpo for RenderSystem iterators of type cpk.
        Ogre.RenderSystem** result = wpo(_It);
        return result;
    }

    /// <summary>
    /// Returns the caller's tag pointer unchanged. The iterator argument is never read.
    /// </summary>
    internal static unsafe std.random_access_iterator_tag *wpe(std.random_access_iterator_tag *tag, Ogre.RenderSystem*** iterator) {
        std.random_access_iterator_tag* result = tag;
        return result;
    }
    /// <summary>Converts a checked iterator to an iterator to its native type.</summary>
    internal static unsafe Ogre.Plugin** wpg(std.cph *_It, std._Different_checked_iterator_base_type_tag __unnamed001) {
        // Delegates to wpm for Plugin iterators of type cph.
        Ogre.Plugin** result = wpm(_It);
        return result;
    }

    /// <summary>
    /// Passes the given random-access tag pointer straight back. The Plugin iterator argument is
    /// ignored.
    /// </summary>
    internal static unsafe std.random_access_iterator_tag *wph(std.random_access_iterator_tag *tag, Ogre.Plugin*** iterator) {
        std.random_access_iterator_tag* result = tag;
        return result;
    }
    /// <summary>Converts a checked iterator to an iterator to its native type.</summary>
    internal static unsafe Ogre.SceneManagerMetaData** wpj(std.coz *iterator) {
        // The native pointer sits 4 bytes into the checked iterator object, and the first 4 bytes
        // are not read here. Every unwrapping helper below uses the same offset.
        Ogre.SceneManagerMetaData** result = *((Ogre.SceneManagerMetaData***)((byte*)iterator + 4));
        return result;
    }
    /// <summary>Converts a checked iterator to an iterator to its native type.</summary>
    internal static unsafe Ogre.SceneManagerMetaData** wpk(std.cpa *iterator) {
        // Reads the pointer at byte offset 4, the same layout as wpj.
        Ogre.SceneManagerMetaData** result = *((Ogre.SceneManagerMetaData***)((byte*)iterator + 4));
        return result;
    }
    /// <summary>Converts a checked iterator to an iterator to its native type.</summary>
    internal static unsafe Ogre.Plugin** wpl(std.cpg *iterator) {
        // Reads the Plugin pointer at byte offset 4 of the cpg iterator.
        Ogre.Plugin** result = *((Ogre.Plugin***)((byte*)iterator + 4));
        return result;
    }
    /// <summary>Converts a checked iterator to an iterator to its native type.</summary>
    internal static unsafe Ogre.Plugin** wpm(std.cph *iterator) {
        // Reads the Plugin pointer at byte offset 4 of the cph iterator.
        Ogre.Plugin** result = *((Ogre.Plugin***)((byte*)iterator + 4));
        return result;
    }
    /// <summary>Converts a checked iterator to an iterator to its native type.</summary>
    internal static unsafe Ogre.RenderSystem** wpn(std.cpj *iterator) {
        // Reads the RenderSystem pointer at byte offset 4 of the cpj iterator.
        Ogre.RenderSystem** result = *((Ogre.RenderSystem***)((byte*)iterator + 4));
        return result;
    }
    /// <summary>Converts a checked iterator to an iterator to its native type.</summary>
    internal static unsafe Ogre.RenderSystem** wpo(std.cpk *iterator) {
        // Reads the RenderSystem pointer at byte offset 4 of the cpk iterator.
        Ogre.RenderSystem** result = *((Ogre.RenderSystem***)((byte*)iterator + 4));
        return result;
    }
    /// <summary>Fills a range with a specified value.</summary>
    internal static unsafe void wpf(Ogre.RenderSystem** _First, uint _Count, Ogre.RenderSystem** _Val, std._Range_checked_iterator_tag __unnamed003) {
        // Decrements _Count and advances _First together, writing exactly _Count slots. With
        // _Count 0 nothing is written; with 3, _First[0] to _First[2] all receive *_Val.
        for (; 0 < _Count; --_Count, ++_First) {
            *_First = *_Val;
        }
    }
    /// <summary>Fills a range with a specified value.</summary>
    internal static unsafe void wpi(Ogre.Plugin** _First, uint _Count, Ogre.Plugin** _Val, std._Range_checked_iterator_tag __unnamed003) {
        // Counted fill for Plugin pointers: _Count slots starting at _First each receive *_Val.
        for (; 0 < _Count; --_Count, ++_First) {
            *_First = *_Val;
        }
    }

    /// <summary>
    /// Runs abvt on spline, then frees the storage with delete only when bit 0 of flags is set.
    /// Flags 1 destroys and frees; flags 0 only destroys. The same address is returned in both
    /// cases and must not be dereferenced after it has been freed.
    /// </summary>
    internal static unsafe void* wpp(Ogre.RotationalSpline* spline, uint flags) {
        abvt(spline);
        if ((flags & 1) != 0) {
            delete(spline);
        }
        void* result = spline;
        return result;
    }

    /// <summary>
    /// Resets the two AxisAlignedBox members, at offset 0 and offset 32, through zmv before the
    /// float fields after them are set.
    /// </summary>
    internal static unsafe void wpr(Ogre.VisibleObjectsBoundsInfo* info) {
        zmv((Ogre.AxisAlignedBox*)info);
        // After this box, the float at offset 72 is set to abww() and copied to offset 64, so abww
        // is called only once. The floats at 76 and 68 are then set to zero.
        zmv((Ogre.AxisAlignedBox*)((byte*)info + 32));
        *((float*)((byte*)info + 72)) = abww();
        *((float*)((byte*)info + 64)) = *((float*)((byte*)info + 72));
        *((float*)((byte*)info + 76)) = 0;
        *((float*)((byte*)info + 68)) = 0;
    }

    /// <summary>
    /// Returns false without reading listener or lightList.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool wpw(Ogre.SceneManager.Listener* listener, std.ju *lightList) {
        bool result = default(bool);
        return result;
    }

    /// <summary>
    /// Fetches the managed listener from the GCHandle slot at proxy + 12 using wrl, then passes it
    /// to gwd along with clrObject. clrObject is the address of proxy itself, falling back to zero
    /// only when proxy - 4 is null.
    /// </summary>
    internal static unsafe void wpy(Mogre.SceneManager_Listener_Proxy* proxy) {
        nint clrObject = default(System.IntPtr);
        if ((byte*)proxy - 4 != null) {
            clrObject = (nint)((byte*)proxy - 4 + 4);
        } else {
            clrObject = (nint)0;
        }
        gwd((CLRObject*)clrObject, (System.Object)wrl((aot*)((byte*)proxy - 4 + 16)));
    }

    /// <summary>
    /// Destroys geometry through wqm, and frees it through zeb only when bit 0 of flags is set. The
    /// original pointer is returned either way.
    /// </summary>
    internal static unsafe void* wqc(Ogre.StaticGeometry.QueuedGeometry* geometry, uint flags) {
        wqm(geometry);
        if ((flags & 1) != 0) {
            zeb(geometry);
        }
        void* result = geometry;
        return result;
    }

    /// <summary>
    /// Reinterprets both containers as std.cri and lets wsc perform the assignment. It returns
    /// target so assignments can be chained.
    /// </summary>
    internal static unsafe std.crh* wqd(std.crh* target, std.crh* source) {
        wsc((std.cri*)target, (std.cri*)source);
        std.crh* result = target;
        return result;
    }

    /// <summary>
    /// Destroys the container through wqn, then deletes it when flags bit 0 is set. For example,
    /// flags 1 frees it and flags 0 leaves the storage alone.
    /// </summary>
    internal static unsafe void* wqe(std.crh* container, uint flags) {
        wqn(container);
        if ((flags & 1) != 0) {
            delete(container);
        }
        void* result = container;
        return result;
    }

    /// <summary>
    /// Same pattern as wqe: wsk destroys the container and bit 0 of flags decides whether delete
    /// runs.
    /// </summary>
    internal static unsafe void* wqf(std.crl* container, uint flags) {
        wsk(container);
        if ((flags & 1) != 0) {
            delete(container);
        }
        void* result = container;
        return result;
    }

    /// <summary>
    /// wtp destroys the container, and delete follows only if flags has bit 0 set.
    /// </summary>
    internal static unsafe void* wqg(std.cqz* container, uint flags) {
        wtp(container);
        if ((flags & 1) != 0) {
            delete(container);
        }
        void* result = container;
        return result;
    }

    /// <summary>
    /// Assignment performed by wsy on both containers viewed as std.crc. It returns target.
    /// </summary>
    internal static unsafe std.crb* wqh(std.crb* target, std.crb* source) {
        wsy((std.crc*)target, (std.crc*)source);
        std.crb* result = target;
        return result;
    }

    /// <summary>
    /// Destruction goes through wqo, and freeing depends on bit 0 of flags.
    /// </summary>
    internal static unsafe void* wqi(std.crb* container, uint flags) {
        wqo(container);
        if ((flags & 1) != 0) {
            delete(container);
        }
        void* result = container;
        return result;
    }

    /// <summary>
    /// wro destroys the vector, and bit 0 of flags selects whether its storage is also deleted.
    /// </summary>
    internal static unsafe void* wqj(std.crd* container, uint flags) {
        wro(container);
        if ((flags & 1) != 0) {
            delete(container);
        }
        void* result = container;
        return result;
    }

    /// <summary>
    /// Assignment performed by wth on both containers viewed as std.crg. The result is target.
    /// </summary>
    internal static unsafe std.crf* wqk(std.crf* target, std.crf* source) {
        wth((std.crg*)target, (std.crg*)source);
        std.crf* result = target;
        return result;
    }

    /// <summary>
    /// Destroys through wqp, then deletes when flags bit 0 is set.
    /// </summary>
    internal static unsafe void* wql(std.crf* container, uint flags) {
        wqp(container);
        if ((flags & 1) != 0) {
            delete(container);
        }
        void* result = container;
        return result;
    }

    /// <summary>
    /// Destruction is done entirely by abwd, with geometry viewed as Ogre.ng.
    /// </summary>
    internal static unsafe void wqm(Ogre.StaticGeometry.QueuedGeometry* geometry) {
        abwd((Ogre.ng*)geometry);
    }

    /// <summary>
    /// Destroys the container by treating it as std.cri and calling wsb.
    /// </summary>
    internal static unsafe void wqn(std.crh* container) {
        wsb((std.cri*)container);
    }

    /// <summary>
    /// Destroys the container by treating it as std.crc and calling wsx.
    /// </summary>
    internal static unsafe void wqo(std.crb* container) {
        wsx((std.crc*)container);
    }

    /// <summary>
    /// Destroys the container by treating it as std.crg and calling wtg.
    /// </summary>
    internal static unsafe void wqp(std.crf* container) {
        wtg((std.crg*)container);
    }

    /// <summary>
    /// Creates a Mogre.SceneManager wrapper around pClrObj and hands the pair to gwd. The five
    /// functions after it follow the same shape for other wrapper types.
    /// </summary>
    internal static unsafe void wqq(CLRObject* pClrObj) {
        gwd(pClrObj, (System.Object)new Mogre.SceneManager(pClrObj));
    }

    /// <summary>
    /// Same as wqq, building a DefaultIntersectionSceneQuery wrapper.
    /// </summary>
    internal static unsafe void wqr(CLRObject* pClrObj) {
        gwd(pClrObj, (System.Object)new Mogre.DefaultIntersectionSceneQuery(pClrObj));
    }

    /// <summary>
    /// Same as wqq, building a DefaultRaySceneQuery wrapper.
    /// </summary>
    internal static unsafe void wqs(CLRObject* pClrObj) {
        gwd(pClrObj, (System.Object)new Mogre.DefaultRaySceneQuery(pClrObj));
    }

    /// <summary>
    /// Same as wqq, building a DefaultSphereSceneQuery wrapper.
    /// </summary>
    internal static unsafe void wqt(CLRObject* pClrObj) {
        gwd(pClrObj, (System.Object)new Mogre.DefaultSphereSceneQuery(pClrObj));
    }

    /// <summary>
    /// Same as wqq, building a DefaultPlaneBoundedVolumeListSceneQuery wrapper.
    /// </summary>
    internal static unsafe void wqu(CLRObject* pClrObj) {
        gwd(pClrObj, (System.Object)new Mogre.DefaultPlaneBoundedVolumeListSceneQuery(pClrObj));
    }

    /// <summary>
    /// Same as wqq, building a DefaultAxisAlignedBoxSceneQuery wrapper.
    /// </summary>
    internal static unsafe void wqv(CLRObject* pClrObj) {
        gwd(pClrObj, (System.Object)new Mogre.DefaultAxisAlignedBoxSceneQuery(pClrObj));
    }

    /// <summary>
    /// Same as wqq, building a SceneManagerFactory wrapper.
    /// </summary>
    internal static unsafe void wqw(CLRObject* pClrObj) {
        gwd(pClrObj, (System.Object)new Mogre.SceneManagerFactory(pClrObj));
    }

    /// <summary>
    /// Forwards a native callback to the managed listener whose GCHandle sits at proxy + 16. The
    /// native SceneManager and Viewport pointers are converted with op_Implicit, and the
    /// render-stage enum is cast by value. The callbacks down to wrb use the same slot.
    /// </summary>
    internal static unsafe void wqx(Mogre.SceneManager_Listener_Proxy* proxy, Ogre.SceneManager* source, Ogre.SceneManager.IlluminationRenderStage irs, Ogre.Viewport* v) {
        wrm((aot*)((byte*)proxy + 16)).PreFindVisibleObjects(Mogre.SceneManager.op_Implicit(source), (Mogre.SceneManager.IlluminationRenderStage)irs, Mogre.Viewport.op_Implicit(v));
    }

    /// <summary>
    /// Same conversion as wqx, but calls PostFindVisibleObjects.
    /// </summary>
    internal static unsafe void wqy(Mogre.SceneManager_Listener_Proxy* proxy, Ogre.SceneManager* source, Ogre.SceneManager.IlluminationRenderStage irs, Ogre.Viewport* v) {
        wrm((aot*)((byte*)proxy + 16)).PostFindVisibleObjects(Mogre.SceneManager.op_Implicit(source), (Mogre.SceneManager.IlluminationRenderStage)irs, Mogre.Viewport.op_Implicit(v));
    }

    /// <summary>
    /// Passes the shadow texture count through unchanged to the managed listener.
    /// </summary>
    internal static unsafe void wqz(Mogre.SceneManager_Listener_Proxy* proxy, uint numberOfShadowTextures) {
        wrm((aot*)((byte*)proxy + 16)).ShadowTexturesUpdated(numberOfShadowTextures);
    }

    /// <summary>
    /// Converts the light and camera pointers to wrappers and passes the iteration number as is.
    /// </summary>
    internal static unsafe void wra(Mogre.SceneManager_Listener_Proxy* proxy, Ogre.Light* light, Ogre.Camera* camera, uint iteration) {
        wrm((aot*)((byte*)proxy + 16)).ShadowTextureCasterPreViewProj(Mogre.Light.op_Implicit(light), Mogre.Camera.op_Implicit(camera), iteration);
    }

    /// <summary>
    /// Converts the light and frustum pointers with op_Implicit before calling the listener.
    /// </summary>
    internal static unsafe void wrb(Mogre.SceneManager_Listener_Proxy* proxy, Ogre.Light* light, Ogre.Frustum* frustum) {
        wrm((aot*)((byte*)proxy + 16)).ShadowTextureReceiverPreViewProj(Mogre.Light.op_Implicit(light), Mogre.Frustum.op_Implicit(frustum));
    }

    /// <summary>
    /// The result is whatever wxa returns when comparing the two const_iterators stored at offsets
    /// 0 and 8 of range.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool wrd(Ogre.amg* range) {
        bool result = default(bool);
        result = wxa((std.ala.const_iterator*)range, (std.ala.const_iterator*)((byte*)range + 8));
        return result;
    }

    /// <summary>
    /// Same shape as wrd: it compares the const_iterators at offsets 0 and 8 through wxd.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool wrg(Ogre.ami* range) {
        bool result = default(bool);
        result = wxd((std.alb.const_iterator*)range, (std.alb.const_iterator*)((byte*)range + 8));
        return result;
    }

    /// <summary>
    /// Allocates a normal GCHandle for t, which keeps t reachable until wrk frees it. The handle
    /// value is written into the 4-byte slot at handle, which is then returned. Because the slot is
    /// an int, the handle value is stored in 32 bits.
    /// </summary>
    internal static unsafe aot* wrj(aot *handle, Mogre.SceneManager.Listener t) {
        System.IntPtr pointer = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc((System.Object)t);
        *((int*)handle) = (int)pointer.ToPointer();
        return handle;
    }

    /// <summary>
    /// Frees the GCHandle stored in the slot, then writes zero into it. Each handle made by wrj
    /// should be freed this way exactly once.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void wrk(aot *handle) {
        nint pointer = new System.IntPtr(*((int*)handle));
        System.Runtime.InteropServices.GCHandle gcHandle = ((System.Runtime.InteropServices.GCHandle)pointer);
        gcHandle.Free();
        *((int*)handle) = 0;
    }

    /// <summary>
    /// Rebuilds the GCHandle from the int in the slot and casts its Target to Listener. The slot
    /// must hold a live handle from wrj.
    /// </summary>
    internal static unsafe Mogre.SceneManager.Listener wrl(aot *handle) {
        Mogre.SceneManager.Listener result = default(Mogre.SceneManager.Listener);
        nint pointer = new System.IntPtr(*((int*)handle));
        System.Runtime.InteropServices.GCHandle gcHandle = ((System.Runtime.InteropServices.GCHandle)pointer);
        result = ((Mogre.SceneManager.Listener)gcHandle.Target);
        return result;
    }

    /// <summary>
    /// Same as wrl. This copy serves the callback forwarders wqx through wrb.
    /// </summary>
    internal static unsafe Mogre.SceneManager.Listener wrm(aot *handle) {
        Mogre.SceneManager.Listener result = default(Mogre.SceneManager.Listener);
        nint pointer = new System.IntPtr(*((int*)handle));
        System.Runtime.InteropServices.GCHandle gcHandle = ((System.Runtime.InteropServices.GCHandle)pointer);
        result = ((Mogre.SceneManager.Listener)gcHandle.Target);
        return result;
    }

    /// <summary>
    /// Assigns _Right's elements into vector. For these vectors, the first, last and end-of-storage
    /// pointers sit at offsets 12, 16 and 20, and the allocator sits at offset 8. When vector and
    /// _Right are the same object, nothing happens.
    /// </summary>
    internal static unsafe std.crd* wrp(std.crd* vector, std.crd* _Right) {
        Ogre.StaticGeometry.QueuedGeometry** middle = default(Ogre.StaticGeometry.QueuedGeometry**);
        std.crd* result = default(std.crd*);
        if (vector != _Right) {
            // When _Right is empty, vector is simply handed to wry.
            if (wru(_Right) == 0) {
                wry(vector);
            } else if (wru(_Right) <= wru(vector)) {
                Ogre.StaticGeometry.QueuedGeometry** newLast = xeh(*((Ogre.StaticGeometry.QueuedGeometry***)((byte*)_Right + 12)), *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)_Right + 16)), *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 12)));
                wxh(vector, newLast, *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 16)));
                *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 16)) = (*((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 12)) + (int)wru(_Right));
            } else if (wru(_Right) <= wrr(vector)) {
                // middle splits _Right at vector's current size. With vector size 2, capacity 6
                // and _Right size 4, two elements are copied over existing ones. xei then places
                // the last two at the old last, and its result becomes the new last.
                middle = (*((Ogre.StaticGeometry.QueuedGeometry***)((byte*)_Right + 12)) + wru(vector));
                xeh(*((Ogre.StaticGeometry.QueuedGeometry***)((byte*)_Right + 12)), middle, *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 12)));
                *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 16)) = xei(vector, middle, *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)_Right + 16)), *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 16)));
            } else {
                // Reached when _Right needs more than the current capacity. If storage exists, its
                // elements go to wxh and the whole block is released through wxn, with a length of
                // end-of-storage minus first.
                if (*((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 12)) != null) {
                    wxh(vector, *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 12)), *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 16)));
                    wxn((std.crw*)((byte*)vector + 8), *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 12)), (uint)(*((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 20)) - *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 12))));
                }
                // New storage for _Right's size comes from wxg. Only when it returns true are
                // _Right's elements copied in by xei and last set.
                if (wxg(vector, wru(_Right))) {
                    *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 16)) = xei(vector, *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)_Right + 12)), *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)_Right + 16)), *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 12)));
                }
            }
        }
        // Returns vector so assignments can be chained.
        result = vector;
        return result;
    }

    /// <summary>
    /// Capacity is end-of-storage minus first, counted in elements. A vector with no storage (first
    /// null) reports 0.
    /// </summary>
    internal static unsafe uint wrr(std.crd* vector) {
        uint result = default(uint);
        int capacity = default(int);
        if (*((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 12)) == null) {
            capacity = 0;
        } else {
            capacity = (int)(*((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 20)) - *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 12)));
        }
        result = (uint)capacity;
        return result;
    }

    /// <summary>
    /// Points iterator at vector's first element and registers vector as its container through wvh.
    /// </summary>
    internal static unsafe std.cre* wrs(std.crd* vector, std.cre* iterator) {
        wvh(iterator, *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 12)), (std._Container_base_aux*)vector);
        std.cre* result = iterator;
        return result;
    }

    /// <summary>
    /// Same as the overload above, for the crr iterator type built through wvl.
    /// </summary>
    internal static unsafe std.crr* wrs(std.crd* vector, std.crr* iterator) {
        wvl(iterator, *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 12)), (std._Container_base_aux*)vector);
        std.crr* result = iterator;
        return result;
    }

    /// <summary>
    /// Points iterator at vector's last pointer, one past the final element, with vector as its
    /// container.
    /// </summary>
    internal static unsafe std.cre* wrt(std.crd* vector, std.cre* iterator) {
        wvh(iterator, *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 16)), (std._Container_base_aux*)vector);
        std.cre* result = iterator;
        return result;
    }

    /// <summary>
    /// End position for the crr iterator type, built through wvl.
    /// </summary>
    internal static unsafe std.crr* wrt(std.crd* vector, std.crr* iterator) {
        wvl(iterator, *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 16)), (std._Container_base_aux*)vector);
        std.crr* result = iterator;
        return result;
    }

    /// <summary>
    /// Size is last minus first, counted in elements. If last is 12 bytes past first, the size is
    /// 3.
    /// </summary>
    internal static unsafe uint wru(std.crd* vector) {
        uint result = (uint)(int)(*((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 16)) - *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 12)));
        return result;
    }

    /// <summary>
    /// True exactly when wru reports zero elements.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool wrv(std.crd* vector) {
        bool result = default(bool);
        int isEmpty = default(int);
        if (wru(vector) == 0) {
            isEmpty = 1;
        } else {
            isEmpty = 0;
        }
        result = (isEmpty != 0);
        return result;
    }

    /// <summary>
    /// Removes the final element. wxh gets the range [last - 1, last), and then last moves back one
    /// slot. An empty vector is left untouched.
    /// </summary>
    internal static unsafe void wrw(std.crd* vector) {
        if (!wrv(vector)) {
            wxh(vector, *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 16)) - 1, *((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 16)));
            --*((Ogre.StaticGeometry.QueuedGeometry***)((byte*)vector + 16));
        }
    }

    /// <summary>
    /// Builds an iterator on the node found in the slot returned by wxy, tied to tree, via wub.
    /// </summary>
    internal static unsafe std.cri.iterator* wsd(std.cri* tree, std.cri.iterator* iterator) {
        wub(iterator, *((std.cri._Node**)wxy(tree)), tree);
        std.cri.iterator* result = iterator;
        return result;
    }

    /// <summary>
    /// Const variant of wsd that uses wue.
    /// </summary>
    internal static unsafe std.cri.const_iterator* wsd(std.cri* tree, std.cri.const_iterator* iterator) {
        wue(iterator, *((std.cri._Node**)wxy(tree)), tree);
        std.cri.const_iterator* result = iterator;
        return result;
    }

    /// <summary>
    /// Builds an iterator on the head node stored at offset 24, tied to tree.
    /// </summary>
    internal static unsafe std.cri.iterator* wse(std.cri* tree, std.cri.iterator* iterator) {
        wub(iterator, *((std.cri._Node**)((byte*)tree + 24)), tree);
        std.cri.iterator* result = iterator;
        return result;
    }

    /// <summary>
    /// Const variant of wse that uses wue.
    /// </summary>
    internal static unsafe std.cri.const_iterator* wse(std.cri* tree, std.cri.const_iterator* iterator) {
        wue(iterator, *((std.cri._Node**)((byte*)tree + 24)), tree);
        std.cri.const_iterator* result = iterator;
        return result;
    }

    /// <summary>
    /// The element count is stored as an int at offset 28.
    /// </summary>
    internal static unsafe uint wsf(std.cri* tree) {
        uint result = (uint)(*((int*)((byte*)tree + 28)));
        return result;
    }

    /// <summary>
    /// True when wsf reports no elements.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool wsg(std.cri* tree) {
        bool result = default(bool);
        int isEmpty = default(int);
        if (wsf(tree) == 0) {
            isEmpty = 1;
        } else {
            isEmpty = 0;
        }
        result = (isEmpty != 0);
        return result;
    }

    /// <summary>
    /// Passes the node held in the wyd slot to wxx before that slot is overwritten; reading it
    /// afterwards would yield the head node instead. The wyd, wxy and wyc slots are then pointed
    /// back at the head node at offset 24, and the count at offset 28 is set to zero.
    /// </summary>
    internal static unsafe void wsi(std.cri* tree) {
        wxx(tree, *((std.cri._Node**)wyd(tree)));
        *((std.cri._Node**)wyd(tree)) = *((std.cri._Node**)((byte*)tree + 24));
        *((int*)((byte*)tree + 28)) = 0;
        *((std.cri._Node**)wxy(tree)) = *((std.cri._Node**)((byte*)tree + 24));
        *((std.cri._Node**)wyc(tree)) = *((std.cri._Node**)((byte*)tree + 24));
    }

    /// <summary>
    /// Same assignment logic as wrp, for LODBucket pointers. The helpers are xem for copying, wyn
    /// for the leftover range, wyt to release storage, wym to reserve storage and xen to append.
    /// </summary>
    internal static unsafe std.crl* wsl(std.crl* vector, std.crl* _Right) {
        Ogre.StaticGeometry.LODBucket** middle = default(Ogre.StaticGeometry.LODBucket**);
        std.crl* result = default(std.crl*);
        if (vector != _Right) {
            if (wsq(_Right) == 0) {
                wsu(vector);
            } else if (wsq(_Right) <= wsq(vector)) {
                Ogre.StaticGeometry.LODBucket** newLast = xem(*((Ogre.StaticGeometry.LODBucket***)((byte*)_Right + 12)), *((Ogre.StaticGeometry.LODBucket***)((byte*)_Right + 16)), *((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 12)));
                wyn(vector, newLast, *((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 16)));
                *((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 16)) = (*((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 12)) + (int)wsq(_Right));
            } else if (wsq(_Right) <= wsn(vector)) {
                middle = (*((Ogre.StaticGeometry.LODBucket***)((byte*)_Right + 12)) + wsq(vector));
                xem(*((Ogre.StaticGeometry.LODBucket***)((byte*)_Right + 12)), middle, *((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 12)));
                *((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 16)) = xen(vector, middle, *((Ogre.StaticGeometry.LODBucket***)((byte*)_Right + 16)), *((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 16)));
            } else {
                // Storage too small: the elements are passed to wyn, and the block is released
                // through wyt with the full capacity length.
                if (*((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 12)) != null) {
                    wyn(vector, *((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 12)), *((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 16)));
                    wyt((std.csb*)((byte*)vector + 8), *((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 12)), (uint)(*((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 20)) - *((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 12))));
                }
                // Only if wym succeeds in reserving wsq(_Right) slots are _Right's elements
                // appended starting at first.
                if (wym(vector, wsq(_Right))) {
                    *((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 16)) = xen(vector, *((Ogre.StaticGeometry.LODBucket***)((byte*)_Right + 12)), *((Ogre.StaticGeometry.LODBucket***)((byte*)_Right + 16)), *((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 12)));
                }
            }
        }
        result = vector;
        return result;
    }

    /// <summary>
    /// Capacity in LODBucket pointers, or 0 when first is null.
    /// </summary>
    internal static unsafe uint wsn(std.crl* vector) {
        uint result = default(uint);
        int capacity = default(int);
        if (*((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 12)) == null) {
            capacity = 0;
        } else {
            capacity = (int)(*((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 20)) - *((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 12)));
        }
        result = (uint)capacity;
        return result;
    }

    /// <summary>
    /// Iterator at first, registered with vector through wuj.
    /// </summary>
    internal static unsafe std.crm* wso(std.crl* vector, std.crm* iterator) {
        wuj(iterator, *((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 12)), (std._Container_base_aux*)vector);
        std.crm* result = iterator;
        return result;
    }

    /// <summary>
    /// Same position for the crn iterator type, built through wun.
    /// </summary>
    internal static unsafe std.crn* wso(std.crl* vector, std.crn* iterator) {
        wun(iterator, *((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 12)), (std._Container_base_aux*)vector);
        std.crn* result = iterator;
        return result;
    }

    /// <summary>
    /// Iterator at last, one past the final LODBucket pointer.
    /// </summary>
    internal static unsafe std.crm* wsp(std.crl* vector, std.crm* iterator) {
        wuj(iterator, *((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 16)), (std._Container_base_aux*)vector);
        std.crm* result = iterator;
        return result;
    }

    /// <summary>
    /// End position for the crn iterator type.
    /// </summary>
    internal static unsafe std.crn* wsp(std.crl* vector, std.crn* iterator) {
        wun(iterator, *((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 16)), (std._Container_base_aux*)vector);
        std.crn* result = iterator;
        return result;
    }

    /// <summary>
    /// Size is last minus first in elements.
    /// </summary>
    internal static unsafe uint wsq(std.crl* vector) {
        uint result = (uint)(int)(*((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 16)) - *((Ogre.StaticGeometry.LODBucket***)((byte*)vector + 12)));
        return result;
    }

    /// <summary>
    /// True exactly when wsq returns zero.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool wsr(std.crl* vector) {
        bool result = default(bool);
        int isEmpty = default(int);
        if (wsq(vector) == 0) {
            isEmpty = 1;
        } else {
            isEmpty = 0;
        }
        result = (isEmpty != 0);
        return result;
    }
}
