/*
 * Provides bounds-checked helpers for a vector of 96-byte Ogre.FileInfo elements and its
 * iterators, plus a shared-pointer holder, a tree iterator, and wrappers that tear an object down
 * and free it on request. The vector keeps int slots 3, 4 and 5 as first, last and end of storage,
 * as ktv sets them, and keeps an allocator object at byte offset 8. The vector iterators keep
 * their element pointer at int slot 1. The checked moves and reads call gis, then compare against
 * the container slots reached through gir, and call _invalid_parameter_noinfo before the pointer
 * is touched if a check fails. Storage goes through ktv and is torn down by ktx, which destroys
 * the built range, frees the block and zeroes the slots again.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1
{
	internal static unsafe void kss(std.aia* a, std.aic _Where, uint _Count, Ogre.FileInfo* _Val)
	{
		kty(a, _Where, _Count, _Val);
	}

	/// <summary>
	/// Casts to std.aic and runs the no-argument ktb, so the new iterator starts with a zero
	/// element pointer.
	/// </summary>
	internal static unsafe std.aib* ksw(std.aib* a)
	{
		ktb((std.aic*)a);
		return a;
	}

	/// <summary>
	/// Checked dereference: ktc rejects an iterator that gis refuses or that is at or past the
	/// container's last pointer, then yields the raw element address.
	/// </summary>
	internal static unsafe Ogre.FileInfo* ksx(std.aib* a)
	{
		Ogre.FileInfo* fileInfo = ktc((std.aic*)a);
		return fileInfo;
	}

	internal static unsafe std.aib* ksy(std.aib* a)
	{
		ktd((std.aic*)a);
		std.aib* result = a;
		return result;
	}

	internal static unsafe std.aib* ksz(std.aib* a)
	{
		kte((std.aic*)a);
		std.aib* result = a;
		return result;
	}

	/// <summary>
	/// Sets up the iterator base through ktp, then clears the element pointer at int slot 1, so a
	/// default iterator refers to no element.
	/// </summary>
	internal static unsafe std.aic* ktb(std.aic* a)
	{
		ktp((std.aii*)a);
		*((int*)a + 1) = 0;
		return a;
	}

	internal static unsafe Ogre.FileInfo* ktc(std.aic* a)
	{
		if (!gis((std._Iterator_base_aux*)a))
		{
			_invalid_parameter_noinfo();
		}
		// The unsigned compare is against the container's int slot 4, the last pointer. A pointer
		// equal to last is the end position and cannot be read: with first 1000 and last 1192,
		// only 1000 and 1096 pass.
		if ((uint)(*((int*)a + 1)) >= (uint)(*((int*)gir((std._Iterator_base_aux*)a) + 4)))
		{
			_invalid_parameter_noinfo();
		}
		Ogre.FileInfo* result = (Ogre.FileInfo*)*((int*)a + 1);
		return result;
	}

	internal static unsafe std.aic* ktd(std.aic* a)
	{
		if (!gis((std._Iterator_base_aux*)a))
		{
			_invalid_parameter_noinfo();
		}
		if ((uint)(*((int*)a + 1)) >= (uint)(*((int*)gir((std._Iterator_base_aux*)a) + 4)))
		{
			_invalid_parameter_noinfo();
		}
		*((int*)a + 1) += 96;
		std.aic* result = a;
		return result;
	}

	internal static unsafe std.aic* kte(std.aic* a)
	{
		if (!gis((std._Iterator_base_aux*)a))
		{
			_invalid_parameter_noinfo();
		}
		// A decrement needs the pointer strictly above first at the container's int slot 3. An
		// iterator already at first is rejected instead of leaving the array.
		if ((uint)(*((int*)a + 1)) <= (uint)(*((int*)gir((std._Iterator_base_aux*)a) + 3)))
		{
			_invalid_parameter_noinfo();
		}
		*((int*)a + 1) -= 96;
		std.aic* result = a;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ktf(std.aic* a, std.aic* _Right)
	{
		// The answer is a plain comparison of the two element pointers at int slot 1. It is given
		// only after gis accepts this iterator and gip accepts the pair.
		if (!gis((std._Iterator_base_aux*)a) || !gip((std._Iterator_base_aux*)a, (std._Iterator_base_aux*)_Right))
		{
			_invalid_parameter_noinfo();
		}
		bool result = *((int*)a + 1) == *((int*)_Right + 1);
		return result;
	}

	/// <summary>
	/// The Ogre.aid holder keeps its object pointer at int slot 1; ktl reports whether that pointer
	/// is zero.
	/// </summary>
	internal static unsafe std.aia* ktk(Ogre.aid* a)
	{
		std.aia* result = (std.aia*)*((int*)a + 1);
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ktl(Ogre.aid* a)
	{
		bool result = *((int*)a + 1) == 0;
		return result;
	}

	internal static unsafe void ktm(Ogre.aid* a)
	{
		// Int slot 3, which ktn swaps as a SharedPtrFreeMethod, selects how the slot-1 object is
		// released. With 0, kry is called with 1 if the pointer is non-zero. With 1, kry is called
		// with 0 and then zby on a non-zero pointer. With 2, only zby is called. Any other value
		// releases nothing there. In all cases the slot-2 pointer then goes to zby.
		switch (*((int*)a + 3))
		{
		case 0:
		{
			std.aia* ptr = (std.aia*)*((int*)a + 1);
			if (ptr != null)
			{
				kry(ptr, 1u);
			}
			break;
		}
		case 1:
			if (*((int*)a + 1) != 0)
			{
				kry((std.aia*)*((int*)a + 1), 0u);
				zby((void*)*((int*)a + 1));
			}
			break;
		case 2:
			zby((void*)*((int*)a + 1));
			break;
		}
		zby((void*)*((int*)a + 2));
	}

	internal static unsafe void ktn(Ogre.aid* a, Ogre.aid* other)
	{
		// Exchanges the three holder fields one by one: the object pointer, the uint pointer at
		// slot 2 and the free method at slot 3.
		kva((std.aia**)((int*)a + 1), (std.aia**)((int*)other + 1));
		ghe((uint**)((int*)a + 2), (uint**)((int*)other + 2));
		ghf((Ogre.SharedPtrFreeMethod*)((int*)a + 3), (Ogre.SharedPtrFreeMethod*)((int*)other + 3));
	}

	internal static unsafe void kto(std.aih* a)
	{
		kud((std.aik*)a);
	}

	internal static unsafe std.aii* ktp(std.aii* a)
	{
		ktr((std.aij*)a);
		return a;
	}

	internal static unsafe std.aij* ktr(std.aij* a)
	{
		gio((std._Iterator_base_aux*)a);
		return a;
	}

	/// <summary>
	/// The maximum element count comes from kuo on the allocator at byte offset 8, which returns a
	/// fixed value.
	/// </summary>
	internal static unsafe uint ktt(std.aia* a)
	{
		uint num = kuo((std.aie*)((byte*)a + 8));
		return num;
	}

	/// <summary>
	/// The three slots are zeroed first. A zero request therefore returns false with no storage,
	/// and a request above ktt calls kua and leaves the slots zero. Otherwise first and last both
	/// point at the new block, and end of storage is first plus _Capacity*96: 2 elements at 5000
	/// give an end of 5192.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ktv(std.aia* a, uint _Capacity)
	{
		*((int*)a + 3) = 0;
		*((int*)a + 4) = 0;
		*((int*)a + 5) = 0;
		bool result;
		if (_Capacity == 0u)
		{
			result = false;
		}
		else
		{
			if (ktt(a) < _Capacity)
			{
				kua();
			}
			else
			{
				*((int*)a + 3) = (int)kug((std.aie*)((byte*)a + 8), _Capacity);
				*((int*)a + 4) = *((int*)a + 3);
				*((int*)a + 5) = *((int*)a + 3) + (int)_Capacity * 96;
			}
			result = true;
		}
		return result;
	}

	internal static unsafe void ktw(std.aia* a, Ogre.FileInfo* _First, Ogre.FileInfo* _Last)
	{
		kvc(_First, _Last, (std.aie*)((byte*)a + 8));
	}

	/// <summary>
	/// When first is non-zero, the range first..last is destroyed and the block goes to kuf with
	/// the count (end-first)/96; an end-first of 480 gives 5. The slots are then zeroed, so a
	/// repeated call does nothing.
	/// </summary>
	internal static unsafe void ktx(std.aia* a)
	{
		if (*((int*)a + 3) != 0)
		{
			ktw(a, (Ogre.FileInfo*)*((int*)a + 3), (Ogre.FileInfo*)*((int*)a + 4));
			kuf((std.aie*)((byte*)a + 8), (Ogre.FileInfo*)*((int*)a + 3), (uint)((*((int*)a + 5) - *((int*)a + 3)) / 96));
		}
		*((int*)a + 3) = 0;
		*((int*)a + 4) = 0;
		*((int*)a + 5) = 0;
	}

	internal static unsafe Ogre.FileInfo* ktz(std.aia* a, Ogre.FileInfo* _Ptr, uint _Count, Ogre.FileInfo* _Val)
	{
		kvg(_Ptr, _Count, _Val, (std.aie*)((byte*)a + 8));
		// The result is the address just past the range handed to kvg, _Count*96 bytes on,
		// computed in 32-bit ints: 3 elements from 2000 give 2288.
		Ogre.FileInfo* result = (Ogre.FileInfo*)((int)_Ptr + (int)(_Count * 96u));
		return result;
	}

	internal static unsafe std.aie* kue(std.aie* a)
	{
		return a;
	}

	[SpecialName]
	internal static unsafe std.aie* kue(std.aie* a, std.aie* b)
	{
		return a;
	}

	/// <summary>
	/// Frees the block with delete; _Count and the allocator are not consulted.
	/// </summary>
	internal static unsafe void kuf(std.aie* a, Ogre.FileInfo* _Ptr, uint _Count)
	{
		delete((void*)_Ptr);
	}

	/// <summary>
	/// Storage for _Count elements comes from kvh; the allocator argument is not used.
	/// </summary>
	internal static unsafe Ogre.FileInfo* kug(std.aie* a, uint _Count)
	{
		Ogre.FileInfo* result = kvh(_Count, 0);
		return result;
	}

	internal static unsafe std.aib* ksw(std.aib* a, Ogre.FileInfo* _Ptr, std._Container_base_aux* _Pvector)
	{
		ktb((std.aic*)a, _Ptr, _Pvector);
		return a;
	}

	internal static unsafe std.aib* kuh(std.aib* a, int _Off)
	{
		kuq((std.aic*)a, _Off);
		std.aib* result = a;
		return result;
	}

	internal static unsafe std.aic* ktb(std.aic* a, Ogre.FileInfo* _Ptr, std._Container_base_aux* _Pvector)
	{
		ktp((std.aii*)a);
		// Binding needs a non-null container and a pointer within [first, last], with the end
		// included. With first 1000 and last 1192, the pointer 1192 is accepted and 1288 is
		// refused.
		if (_Pvector == null || (uint)(*((int*)_Pvector + 3)) > (uint)((void*)_Ptr) || !((uint)((void*)_Ptr) <= (uint)(*((int*)_Pvector + 4))))
		{
			_invalid_parameter_noinfo();
		}
		// The container is attached through gil before the element pointer is stored, so the later
		// checks through gir see this container.
		gil((std._Iterator_base_aux*)a, (std._Container_base_aux*)_Pvector);
		*((int*)a + 1) = (int)_Ptr;
		return a;
	}

	internal static unsafe int kuk(std.aic* a, std.aic* _Right)
	{
		if (!gis((std._Iterator_base_aux*)a) || !gip((std._Iterator_base_aux*)a, (std._Iterator_base_aux*)_Right))
		{
			_invalid_parameter_noinfo();
		}
		// The element distance is the byte gap divided by 96. A pointer 480 bytes after _Right
		// gives 5, and one before it gives a negative count.
		int result = (*((int*)a + 1) - *((int*)_Right + 1)) / 96;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool kul(std.aic* a, std.aic* _Right)
	{
		// Inequality is the negation of ktf, so it performs the same checks.
		bool result = !ktf(a, _Right);
		return result;
	}

	internal static unsafe uint kuo(std.aie* a)
	{
		// The clamp keeps the limit at least 1; this positive constant is returned as it stands.
		uint num = 44739242u;
		uint clamped;
		if (0u < num)
		{
			clamped = num;
		}
		else
		{
			clamped = 1u;
		}
		uint num2 = clamped;
		return num2;
	}

	/// <summary>
	/// Moving back by _Off is a forward move by -_Off through kuh, so the same bounds check
	/// applies.
	/// </summary>
	internal static unsafe std.aib* kup(std.aib* a, int _Off)
	{
		std.aib* result = kuh(a, -_Off);
		return result;
	}

	internal static unsafe std.aic* kuq(std.aic* a, int _Off)
	{
		if (!gis((std._Iterator_base_aux*)a))
		{
			_invalid_parameter_noinfo();
		}
		// The target current+_Off*96 must stay inside [first, last], end included. With first
		// 1000, last 1192 and the iterator at 1000, _Off 2 reaches 1192 and passes, while _Off 3
		// is refused before anything moves.
		if ((uint)(*((int*)a + 1) + _Off * 96) > (uint)(*((int*)gir((std._Iterator_base_aux*)a) + 4)) || (uint)(*((int*)a + 1) + _Off * 96) < (uint)(*((int*)gir((std._Iterator_base_aux*)a) + 3)))
		{
			_invalid_parameter_noinfo();
		}
		*((int*)a + 1) += _Off * 96;
		std.aic* result = a;
		return result;
	}

	internal static unsafe std.aic* kur(std.aic* a, int _Off)
	{
		std.aic* result = kuq(a, -_Off);
		return result;
	}

	internal static unsafe Mogre.FileInfo_NativePtr kut(Ogre.FileInfo* value)
	{
		Mogre.FileInfo_NativePtr result = value;
		return result;
	}

	/// <summary>
	/// Each of these forwards its range and destination to a helper, adding the allocator at byte
	/// offset 8, and returns the helper's result pointer unchanged.
	/// </summary>
	internal static unsafe Ogre.FileInfo* kuw(std.aia* a, Ogre.FileInfo* _First, Ogre.FileInfo* _Last, Ogre.FileInfo* _Ptr)
	{
		Ogre.FileInfo* result = kvn(_First, _Last, _Ptr, (std.aie*)((byte*)a + 8));
		return result;
	}

	internal static unsafe Ogre.FileInfo* kux(std.aia* a, std.aib _First, std.aib _Last, Ogre.FileInfo* _Ptr)
	{
		Ogre.FileInfo* result = kvo(_First, _Last, _Ptr, (std.aie*)((byte*)a + 8));
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool kuy(std.aie* a, std.aie* b)
	{
		bool result = true;
		return result;
	}

	/// <summary>
	/// Exchanges the two pointer values in place; when both arguments address the same slot,
	/// nothing is written.
	/// </summary>
	internal static unsafe void kuz(Ogre.FileInfo** _Left, Ogre.FileInfo** _Right)
	{
		if (_Left != _Right)
		{
			Ogre.FileInfo* ptr = *_Left;
			*_Left = *_Right;
			*_Right = ptr;
		}
	}

	internal static unsafe void kva(std.aia** _Left, std.aia** _Right)
	{
		if (_Left != _Right)
		{
			std.aia* ptr = *_Left;
			*_Left = *_Right;
			*_Right = ptr;
		}
	}

	internal static unsafe Ogre.FileInfo* kvb(std.aia* a, std.aic _First, std.aic _Last, Ogre.FileInfo* _Ptr)
	{
		Ogre.FileInfo* result = kvp(_First, _Last, _Ptr, (std.aie*)((byte*)a + 8));
		return result;
	}

	internal static unsafe Ogre.FileInfo* kvd(std.aia* a, Ogre.FileInfo* _First, Ogre.FileInfo* _Last, Ogre.FileInfo* _Ptr)
	{
		Ogre.FileInfo* result = kvq(_First, _Last, _Ptr, (std.aie*)((byte*)a + 8));
		return result;
	}

	internal static unsafe std.ca* kvi(std.ca* a, std.aie* b)
	{
		return a;
	}

	internal static unsafe Ogre.FileInfo* kvj(Ogre.FileInfo** _It)
	{
		Ogre.FileInfo* result = kvj(_It, new std._Unchanged_checked_iterator_base_type_tag());
		return result;
	}

	internal static unsafe std.random_access_iterator_tag* kvk(std.random_access_iterator_tag* a, Ogre.FileInfo** b, Ogre.FileInfo** c)
	{
		std.random_access_iterator_tag* result = a;
		return result;
	}

	internal static unsafe std._Nonscalar_ptr_iterator_tag kvl(Ogre.FileInfo** a, Ogre.FileInfo** b)
	{
		return new std._Nonscalar_ptr_iterator_tag();
	}

	/// <summary>
	/// Visits [_First, _Last) in 96-byte steps and hands each element to kvw. The loop stops only
	/// on exact equality, so _Last must be a whole number of elements past _First.
	/// </summary>
	internal static unsafe void kvc(Ogre.FileInfo* _First, Ogre.FileInfo* _Last, std.aie* _Al, std._Nonscalar_ptr_iterator_tag _param3)
	{
		while (_First != _Last)
		{
			kvw(_Al, _First);
			_First = (Ogre.FileInfo*)((byte*)_First + 96);
		}
	}

	/// <summary>
	/// Calls ksb with each element of the range and the same _Val.
	/// </summary>
	internal static unsafe void kvr(Ogre.FileInfo* _First, Ogre.FileInfo* _Last, Ogre.FileInfo* _Val)
	{
		while (_First != _Last)
		{
			ksb(_First, _Val);
			_First = (Ogre.FileInfo*)((byte*)_First + 96);
		}
	}

	internal static unsafe std._Undefined_move_tag kvs(Ogre.FileInfo** _param1)
	{
		return new std._Undefined_move_tag();
	}

	internal static unsafe void kvv(std.aie* a, Ogre.FileInfo* _Ptr, Ogre.FileInfo* _Val)
	{
		kwf(_Ptr, _Val);
	}

	internal static unsafe void kvw(std.aie* a, Ogre.FileInfo* _Ptr)
	{
		kwg(_Ptr);
	}

	/// <summary>
	/// Unwraps the iterator by reading the element pointer it holds.
	/// </summary>
	internal static unsafe Ogre.FileInfo* kvj(Ogre.FileInfo** _It, std._Unchanged_checked_iterator_base_type_tag _param1)
	{
		Ogre.FileInfo* result = *_It;
		return result;
	}

	/// <summary>
	/// Steps the source and destination forward together, calling ksb with each destination element
	/// and its source element. Returns the destination just past the last write: 3 elements from
	/// _Dest 2000 return 2288.
	/// </summary>
	internal static unsafe Ogre.FileInfo* kvx(Ogre.FileInfo* _First, Ogre.FileInfo* _Last, Ogre.FileInfo* _Dest, std.forward_iterator_tag _param3, std._Nonscalar_ptr_iterator_tag _param4, std._Range_checked_iterator_tag _param5)
	{
		while (_First != _Last)
		{
			ksb(_Dest, _First);
			_Dest = (Ogre.FileInfo*)((byte*)_Dest + 96);
			_First = (Ogre.FileInfo*)((byte*)_First + 96);
		}
		Ogre.FileInfo* result = _Dest;
		return result;
	}

	internal static unsafe Ogre.FileInfo* kvz(std.aib* _It)
	{
		Ogre.FileInfo* result = kwh(_It, new std._Different_checked_iterator_base_type_tag());
		return result;
	}

	internal static unsafe Ogre.FileInfo* kwa(Ogre.FileInfo* _First, Ogre.FileInfo* _Last, Ogre.FileInfo* _Dest, std.aie* _Al, std._Undefined_move_tag _param4, std._Range_checked_iterator_tag _param5)
	{
		Ogre.FileInfo* result = kvn(_First, _Last, _Dest, _Al);
		return result;
	}

	internal static unsafe Ogre.FileInfo* kwb(std.aic* _It)
	{
		Ogre.FileInfo* result = kwi(_It, new std._Different_checked_iterator_base_type_tag());
		return result;
	}

	internal static unsafe std._Nonscalar_ptr_iterator_tag kwc(std.aic* a, Ogre.FileInfo** b)
	{
		return new std._Nonscalar_ptr_iterator_tag();
	}

	/// <summary>
	/// Hands the element to krw with a zero flag; the block itself is freed later by ktx through
	/// kuf.
	/// </summary>
	internal static unsafe void kwg(Ogre.FileInfo* _Ptr)
	{
		krw(_Ptr, 0u);
	}

	internal static unsafe Ogre.FileInfo* kwh(std.aib* _It, std._Different_checked_iterator_base_type_tag _param1)
	{
		Ogre.FileInfo* result = kwk(_It);
		return result;
	}

	internal static unsafe Ogre.FileInfo* kwi(std.aic* _It, std._Different_checked_iterator_base_type_tag _param1)
	{
		Ogre.FileInfo* result = kwl(_It);
		return result;
	}

	/// <summary>
	/// Works from the back: _Last and _Dest both step back 96 bytes before each ksb call. This lets
	/// the destination overlap the source's tail without losing unread elements. With _First 1000,
	/// _Last 1288 and _Dest 1384, the elements at 1192, 1096 and 1000 go to 1288, 1192 and 1096,
	/// and 1096 is returned.
	/// </summary>
	internal static unsafe Ogre.FileInfo* kwj(Ogre.FileInfo* _First, Ogre.FileInfo* _Last, Ogre.FileInfo* _Dest, std.forward_iterator_tag _param3, std._Nonscalar_ptr_iterator_tag _param4, std._Range_checked_iterator_tag _param5)
	{
		while (_First != _Last)
		{
			_Last = (Ogre.FileInfo*)((byte*)_Last - 96);
			_Dest = (Ogre.FileInfo*)((byte*)_Dest - 96);
			ksb(_Dest, _Last);
		}
		Ogre.FileInfo* result = _Dest;
		return result;
	}

	/// <summary>
	/// Reads the raw pointer at int slot 1 with no checks, unlike ktc.
	/// </summary>
	internal static unsafe Ogre.FileInfo* kwk(std.aib* a)
	{
		Ogre.FileInfo* result = (Ogre.FileInfo*)*((int*)a + 1);
		return result;
	}

	internal static unsafe Ogre.FileInfo* kwl(std.aic* a)
	{
		Ogre.FileInfo* result = (Ogre.FileInfo*)*((int*)a + 1);
		return result;
	}

	/// <summary>
	/// Compares the two const iterators stored at byte offsets 0 and 8 of the Ogre.aiq object and
	/// returns true while they differ.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool kwn(Ogre.aiq* a)
	{
		bool result = kws((std.air.const_iterator*)a, (std.air.const_iterator*)((byte*)a + 8));
		return result;
	}

	internal static unsafe std.ajy* kwq(std.air.iterator* a)
	{
		std.ajy* result = kwy(a);
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool kws(std.air.const_iterator* a, std.air.const_iterator* _Right)
	{
		bool result = !kwz(a, _Right);
		return result;
	}

	/// <summary>
	/// Node links sit at byte offsets 0, 4 and 8 (kwt, kwu, kwv). kxf uses offset 4 to climb and
	/// offsets 0 and 8 to descend.
	/// </summary>
	internal static unsafe std.ajc._Node** kwt(std.ajc._Node* _Pnode)
	{
		std.ajc._Node** result = (std.ajc._Node**)_Pnode;
		return result;
	}

	internal static unsafe std.ajc._Node** kwu(std.ajc._Node* _Pnode)
	{
		std.ajc._Node** result = (std.ajc._Node**)((byte*)_Pnode + 4);
		return result;
	}

	internal static unsafe std.ajc._Node** kwv(std.ajc._Node* _Pnode)
	{
		std.ajc._Node** result = (std.ajc._Node**)((byte*)_Pnode + 8);
		return result;
	}

	[SpecialName]
	internal static unsafe std.ajh* kww(std.ajh* a, std.ajh* b)
	{
		return a;
	}

	[SpecialName]
	internal static unsafe std.ajq* kwx(std.ajq* a, std.ajq* b)
	{
		return a;
	}

	internal static unsafe std.ajy* kwy(std.air.iterator* a)
	{
		std.ajy* result = kxb((std.air.const_iterator*)a);
		return result;
	}

	internal static unsafe std.air.iterator* kwr(std.air.iterator* a)
	{
		kxc((std.air.const_iterator*)a);
		std.air.iterator* result = a;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool kwz(std.air.const_iterator* a, std.air.const_iterator* _Right)
	{
		if (!gis((std._Iterator_base_aux*)a) || !gip((std._Iterator_base_aux*)a, (std._Iterator_base_aux*)_Right))
		{
			_invalid_parameter_noinfo();
		}
		bool result = *((int*)a + 1) == *((int*)_Right + 1);
		return result;
	}

	/// <summary>
	/// A non-zero byte at offset 45 is the flag that stops the walks in kxe and kxf.
	/// </summary>
	internal static unsafe sbyte* kxa(std.ajc._Node* _Pnode)
	{
		sbyte* result = (sbyte*)_Pnode + 45;
		return result;
	}

	internal static unsafe std.ajy* kxb(std.air.const_iterator* a)
	{
		if (!gis((std._Iterator_base_aux*)a))
		{
			_invalid_parameter_noinfo();
		}
		// Reading is refused when the iterator's node equals the container's int slot 6. Otherwise
		// the value is returned as the address 12 bytes into the node.
		if (*((int*)a + 1) == *((int*)gir((std._Iterator_base_aux*)a) + 6))
		{
			_invalid_parameter_noinfo();
		}
		std.ajy* result = kxd((std.ajc._Node*)*((int*)a + 1));
		return result;
	}

	internal static unsafe std.air.const_iterator* kxc(std.air.const_iterator* a)
	{
		kxf(a);
		std.air.const_iterator* result = a;
		return result;
	}

	internal static unsafe std.ajy* kxd(std.ajc._Node* _Pnode)
	{
		std.ajy* result = (std.ajy*)((byte*)_Pnode + 12);
		return result;
	}

	/// <summary>
	/// Follows offset-0 links until the next node is flagged, and returns the last unflagged node.
	/// The start node must itself be unflagged.
	/// </summary>
	internal static unsafe std.ajc._Node* kxe(std.ajc._Node* _Pnode)
	{
		while (*kxa(*kwt(_Pnode)) == 0)
		{
			_Pnode = *kwt(_Pnode);
		}
		std.ajc._Node* result = _Pnode;
		return result;
	}

	/// <summary>
	/// Advances the node in place, and a flagged current node cannot advance. If the offset-8
	/// neighbour is unflagged, the result is the end of the offset-0 chain starting there.
	/// </summary>
	internal static unsafe void kxf(std.air.const_iterator* a)
	{
		if (!gis((std._Iterator_base_aux*)a))
		{
			_invalid_parameter_noinfo();
		}
		std.ajc._Node** node = (std.ajc._Node**)((int*)a + 1);
		if (*kxa(*node) != 0)
		{
			_invalid_parameter_noinfo();
		}
		else if (*kxa(*kwv(*node)) == 0)
		{
			*node = kxe(*kwv(*node));
		}
		else
		{
			// Otherwise the walk climbs through offset 4 while the parent is unflagged and the
			// current node is that parent's offset-8 link. The first parent that fails this test
			// becomes the new node.
			std.ajc._Node* ptr2;
			for (;;)
			{
				ptr2 = *kwu(*node);
				if (*kxa(ptr2) != 0 || *node != *kwv(ptr2))
				{
					break;
				}
				*node = ptr2;
			}
			*node = ptr2;
		}
	}

	internal static unsafe Mogre.Archive kxg(Ogre.Archive** value)
	{
		Mogre.Archive result = *value;
		return result;
	}

	/// <summary>
	/// Runs zju on the object and, only when bit 0 of b is set, passes it to zjf too; the pointer
	/// is returned either way. The functions below repeat this pattern with their own teardown and
	/// release calls.
	/// </summary>
	internal static unsafe void* kxh(Ogre.Billboard* a, uint b)
	{
		zju(a);
		if ((b & 1u) != 0u)
		{
			zjf(a);
		}
		void* result = a;
		return result;
	}

	/// <summary>
	/// Copies the single float from r into a and returns a.
	/// </summary>
	internal static unsafe Ogre.Radian* kxi(Ogre.Radian* a, Ogre.Radian* r)
	{
		*(float*)a = *(float*)r;
		Ogre.Radian* result = a;
		return result;
	}

	/// <summary>
	/// Passes the address to kph reinterpreted as a CLRHandle.
	/// </summary>
	internal static unsafe void kxj(Ogre.RenderOperation* a)
	{
		kph((CLRHandle*)(IntPtr)a);
	}

	internal static unsafe void* kxk(std.aks* a, uint b)
	{
		lau(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void kxm(std.alk* a)
	{
		lhz((std.akz*)a);
	}

	internal static unsafe void* kxn(Ogre.RenderPriorityGroup* a, uint b)
	{
		zkg(a);
		if ((b & 1u) != 0u)
		{
			zkr(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void* kxr(std.alc* a, uint b)
	{
		leo(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void* kxs(std.alf* a, uint b)
	{
		liq(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void* kxt(Ogre.QueuedRenderableCollection* a, uint b)
	{
		zls(a);
		if ((b & 1u) != 0u)
		{
			zkr(a);
		}
		void* result = a;
		return result;
	}

	/// <summary>
	/// Hands both objects to lia viewed as std.akz and returns the first.
	/// </summary>
	internal static unsafe std.alk* kxu(std.alk* a, std.alk* b)
	{
		lia((std.akz*)a, (std.akz*)b);
		std.alk* result = a;
		return result;
	}

	internal static unsafe void* kxv(std.alk* a, uint b)
	{
		kxm(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void* kxw(Ogre.RenderQueueGroup* a, uint b)
	{
		zkh(a);
		if ((b & 1u) != 0u)
		{
			zkr(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void* kxx(std.aln* a, uint b)
	{
		kzy(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void* kxy(Ogre.SceneQueryResult* a, uint b)
	{
		zkk(a);
		if ((b & 1u) != 0u)
		{
			zkr(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void* kxz(Ogre.IntersectionSceneQueryResult* a, uint b)
	{
		zkl(a);
		if ((b & 1u) != 0u)
		{
			zkr(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void* kya(std.alq* a, uint b)
	{
		lca(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void* kyb(std.alt* a, uint b)
	{
		lcn(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void* kyc(std.alw* a, uint b)
	{
		lda(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void* kyd(std.alz* a, uint b)
	{
		ldn(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void* kye(std.amc* a, uint b)
	{
		lea(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void* kyf(Ogre.VisibleObjectsBoundsInfo* a, uint b)
	{
		kyg(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	/// <summary>
	/// Hands both objects to lam viewed as std.amk and returns the first; kyl, kyq and kyw do the
	/// same through lfv, lfd and lfm.
	/// </summary>
	internal static unsafe std.amj* kyh(std.amj* a, std.amj* b)
	{
		lam((std.amk*)a, (std.amk*)b);
		std.amj* result = a;
		return result;
	}

	internal static unsafe void* kyi(std.amj* a, uint b)
	{
		kyj(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void kyj(std.amj* a)
	{
		lal((std.amk*)a);
	}

	internal static unsafe void* kyk(Ogre.RenderOperation* a, uint b)
	{
		kxj(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe std.amn* kyl(std.amn* a, std.amn* b)
	{
		lfv((std.amo*)a, (std.amo*)b);
		std.amn* result = a;
		return result;
	}

	internal static unsafe void* kym(std.amn* a, uint b)
	{
		kyn(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void kyn(std.amn* a)
	{
		lfu((std.amo*)a);
	}

	internal static unsafe void* kyo(std.amp* a, uint b)
	{
		lly(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void* kyp(std.ams* a, uint b)
	{
		lmu(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe std.amv* kyq(std.amv* a, std.amv* b)
	{
		lfd((std.amw*)a, (std.amw*)b);
		std.amv* result = a;
		return result;
	}

	internal static unsafe void* kyr(std.amv* a, uint b)
	{
		kyt(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void* kys(Ogre.TextureUnitState* a, uint b)
	{
		zlo(a);
		if ((b & 1u) != 0u)
		{
			zkt(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void kyt(std.amv* a)
	{
		lfc((std.amw*)a);
	}

	internal static unsafe void* kyu(Ogre.IlluminationPass* a, uint b)
	{
		kyv(a);
		if ((b & 1u) != 0u)
		{
			zkt(a);
		}
		void* result = a;
		return result;
	}

	/// <summary>
	/// The teardown passes the object to zks viewed as Ogre.nr.
	/// </summary>
	internal static unsafe void kyv(Ogre.IlluminationPass* a)
	{
		zks((Ogre.nr*)a);
	}

	internal static unsafe std.amx* kyw(std.amx* a, std.amx* b)
	{
		lfm((std.amy*)a, (std.amy*)b);
		std.amx* result = a;
		return result;
	}

	internal static unsafe void* kyx(std.amx* a, uint b)
	{
		kyy(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void kyy(std.amx* a)
	{
		lfl((std.amy*)a);
	}

	internal static unsafe void* kyz(std.anb* a, uint b)
	{
		lgl(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	/// <summary>
	/// Tears the rule down through kzf, then deletes it when bit 0 of b is set.
	/// </summary>
	internal static unsafe void* kza(Ogre.Technique.GPUDeviceNameRule* a, uint b)
	{
		kzf(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void* kzb(Ogre.Technique.GPUVendorRule* a, uint b)
	{
		kzg(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void* kzc(std.anf* a, uint b)
	{
		lgy(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void* kzd(std.anh* a, uint b)
	{
		lhl(a);
		if ((b & 1u) != 0u)
		{
			delete(a);
		}
		void* result = a;
		return result;
	}

	internal static unsafe void* kze(Ogre.Technique* a, uint b)
	{
		zll(a);
		if ((b & 1u) != 0u)
		{
			zkt(a);
		}
		void* result = a;
		return result;
	}

	/// <summary>
	/// Like kxj, passes the address to kph as a CLRHandle.
	/// </summary>
	internal static unsafe void kzg(Ogre.Technique.GPUVendorRule* a)
	{
		kph((CLRHandle*)(IntPtr)a);
	}
}
