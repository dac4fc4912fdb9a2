/*
 * Unsafe helpers that work directly on native memory: Ogre edge data, Vector4 arrays, growable
 * arrays of SubMesh and IndexData pointers, and list and map structures, with every field read at
 * a fixed byte offset. The array-like structures keep three 32-bit pointers at offsets 12, 16 and
 * 20: the start, the end of the used slots and the end of storage. Size, capacity, popping the
 * last slot and whole-array assignment are all computed from those three values. Checked iterators
 * keep their position at offset 4 and ask their owner, through gis and gir, before each step. Copy
 * routines either move raw bytes with memmove_s or walk element by element backwards, and several
 * teardown routines free memory only when bit 0 of their flags is set.
 */
using System.Runtime.InteropServices;
using Mogre;
using std;
using stdext;

internal partial class Module1
{
	
	/// <summary>
	/// Ignores both arguments and returns a default _Nonscalar_ptr_iterator_tag, so only the
	/// returned type can matter to a caller.
	/// </summary>
	internal unsafe static _Nonscalar_ptr_iterator_tag qpa (bmx *iterator, Ogre.EdgeData.Triangle **pointer)
	{
		_Nonscalar_ptr_iterator_tag result;
		_Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
		_Nonscalar_ptr_iterator_tag copy = tag;
		result = copy;
		return result;
	}
	
	/// <summary>
	/// Passes a default _Different_checked_iterator_base_type_tag to qqg, which ignores the tag and
	/// returns the pointer stored at offset 4 of _It.
	/// </summary>
	internal unsafe static sbyte *qpd (bmw *_It)
	{
		sbyte *result;
		_Different_checked_iterator_base_type_tag tag = default(_Different_checked_iterator_base_type_tag);
		result = qqg(_It, tag);
		return result;
	}
	
	/// <summary>
	/// Same as qpa, but for the scalar tag: both arguments are ignored and a default value is
	/// returned.
	/// </summary>
	internal unsafe static _Scalar_ptr_iterator_tag qpe (bmw *iterator, sbyte **pointer)
	{
		_Scalar_ptr_iterator_tag result;
		_Scalar_ptr_iterator_tag tag = default(_Scalar_ptr_iterator_tag);
		_Scalar_ptr_iterator_tag copy = tag;
		result = copy;
		return result;
	}
	
	/// <summary>
	/// Copies forward and returns one past the last byte written. The byte count is _Last minus
	/// _First, and memmove_s moves that many bytes to _Dest. With 10 source bytes they land at
	/// _Dest.._Dest+9 and _Dest+10 is returned. The category arguments are not read.
	/// </summary>
	internal unsafe static sbyte *qpf (sbyte *_First, sbyte *_Last, sbyte *_Dest, dr *iteratorCategory, _Scalar_ptr_iterator_tag pointerCategory, _Range_checked_iterator_tag checkedCategory)
	{
		uint length = (uint) _Last - (uint) _First;
		sbyte *result;
		sbyte *end = _Dest + (int) length;
		// An empty range skips memmove_s and still returns _Dest.
		if (length > 0)
		{
			memmove_s(_Dest, length, _First, length);
		}
		result = end;
		return result;
	}
	
	/// <summary>
	/// Copies backward: the destination range ends at _Dest instead of starting there, and its
	/// start is returned. With 6 source bytes they go to _Dest-6.._Dest-1 and _Dest-6 is returned;
	/// an empty range returns _Dest. memmove_s permits overlapping ranges.
	/// </summary>
	internal unsafe static sbyte *qpg (sbyte *_First, sbyte *_Last, sbyte *_Dest, random_access_iterator_tag iteratorCategory, _Scalar_ptr_iterator_tag pointerCategory, _Range_checked_iterator_tag checkedCategory)
	{
		int length = (int) _Last - (int) _First;
		sbyte *start = _Dest - length;
		if (length > 0)
		{
			memmove_s(start, (uint) length, _First, (uint) length);
		}
		
		sbyte *result = start;
		return result;
	}
	
	/// <summary>
	/// Same dispatch as qpd; qqj reads the EdgeGroup pointer at offset 4 of _It.
	/// </summary>
	internal unsafe static Ogre.EdgeData.EdgeGroup *qpi (bmz *_It)
	{
		Ogre.EdgeData.EdgeGroup *result;
		_Different_checked_iterator_base_type_tag tag = default(_Different_checked_iterator_base_type_tag);
		result = qqj(_It, tag);
		return result;
	}
	
	/// <summary>
	/// Both arguments are ignored and a default tag is returned, as in qpa.
	/// </summary>
	internal unsafe static _Nonscalar_ptr_iterator_tag qpj (bmz *iterator, Ogre.EdgeData.EdgeGroup **pointer)
	{
		_Nonscalar_ptr_iterator_tag result;
		_Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
		_Nonscalar_ptr_iterator_tag copy = tag;
		result = copy;
		return result;
	}
	
	/// <summary>
	/// Same dispatch as qpd; qql reads the Vector4 pointer at offset 4 of _It.
	/// </summary>
	internal unsafe static Ogre.Vector4 *qpm (bmv *_It)
	{
		Ogre.Vector4 *result;
		_Different_checked_iterator_base_type_tag tag = default(_Different_checked_iterator_base_type_tag);
		result = qql(_It, tag);
		return result;
	}
	
	/// <summary>
	/// Both arguments are ignored and a default tag is returned, as in qpa.
	/// </summary>
	internal unsafe static _Nonscalar_ptr_iterator_tag qpn (bmv *iterator, Ogre.Vector4 **pointer)
	{
		_Nonscalar_ptr_iterator_tag result;
		_Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
		_Nonscalar_ptr_iterator_tag copy = tag;
		result = copy;
		return result;
	}
	
	/// <summary>
	/// Does nothing for an Edge pointer, and qpt below does the same for Triangle.
	/// </summary>
	internal unsafe static void qpr (Ogre.EdgeData.Edge *_Ptr)
	{
	}
	
	internal unsafe static void qpt (Ogre.EdgeData.Triangle *_Ptr)
	{
	}
	
	/// <summary>
	/// Unlike the Edge and Triangle variants, the EdgeGroup is handed to pxn with a second argument
	/// of 0.
	/// </summary>
	internal unsafe static void qpv (Ogre.EdgeData.EdgeGroup *_Ptr)
	{
		pxn(_Ptr, 0);
	}
	
	/// <summary>
	/// The tag is ignored. This method and the similar ones down to qqg return whatever their qq
	/// reader finds at offset 4 of the iterator.
	/// </summary>
	internal unsafe static Ogre.EdgeData.Edge *qpx (bmy *_It, _Different_checked_iterator_base_type_tag baseTag)
	{
		Ogre.EdgeData.Edge *edge;
		edge = qqu(_It);
		return edge;
	}
	
	internal unsafe static Ogre.EdgeData.Edge *qpy (bms *_It, _Different_checked_iterator_base_type_tag baseTag)
	{
		Ogre.EdgeData.Edge *edge;
		edge = qqt(_It);
		return edge;
	}
	
	internal unsafe static Ogre.EdgeData.Triangle *qpz (bmq *_It, _Different_checked_iterator_base_type_tag baseTag)
	{
		Ogre.EdgeData.Triangle *triangle;
		triangle = qqr(_It);
		return triangle;
	}
	
	internal unsafe static sbyte *qqa (bmo *_It, _Different_checked_iterator_base_type_tag baseTag)
	{
		sbyte *pointer;
		pointer = qqp(_It);
		return pointer;
	}
	
	internal unsafe static Ogre.EdgeData.EdgeGroup *qqb (bmu *_It, _Different_checked_iterator_base_type_tag baseTag)
	{
		Ogre.EdgeData.EdgeGroup *edgeGroup;
		edgeGroup = qqv(_It);
		return edgeGroup;
	}
	
	internal unsafe static Ogre.Vector4 *qqc (bmm *_It, _Different_checked_iterator_base_type_tag baseTag)
	{
		Ogre.Vector4 *vector4;
		vector4 = qqn(_It);
		return vector4;
	}
	
	internal unsafe static Ogre.EdgeData.Triangle *qqe (bmx *_It, _Different_checked_iterator_base_type_tag baseTag)
	{
		Ogre.EdgeData.Triangle *triangle;
		triangle = qqs(_It);
		return triangle;
	}
	
	internal unsafe static sbyte *qqg (bmw *_It, _Different_checked_iterator_base_type_tag baseTag)
	{
		sbyte *pointer;
		pointer = qqq(_It);
		return pointer;
	}
	
	/// <summary>
	/// Returns category unchanged; the pointer argument only selects this overload.
	/// </summary>
	internal unsafe static random_access_iterator_tag *qqh (random_access_iterator_tag *category, sbyte **pointer)
	{
		random_access_iterator_tag *result = category;
		return result;
	}
	
	internal unsafe static Ogre.EdgeData.EdgeGroup *qqj (bmz *_It, _Different_checked_iterator_base_type_tag baseTag)
	{
		Ogre.EdgeData.EdgeGroup *edgeGroup;
		edgeGroup = qqw(_It);
		return edgeGroup;
	}
	
	/// <summary>
	/// Walks from the last element to the first in 40-byte steps, moving _Last and _Dest down
	/// together and calling pyf(_Dest, _Last) once per element. It returns the final _Dest: for 3
	/// elements, that is 120 bytes below the original. An empty range returns _Dest unchanged.
	/// </summary>
	internal unsafe static Ogre.EdgeData.EdgeGroup *qqk (Ogre.EdgeData.EdgeGroup *_First, Ogre.EdgeData.EdgeGroup *_Last, Ogre.EdgeData.EdgeGroup *_Dest, forward_iterator_tag iteratorCategory, _Nonscalar_ptr_iterator_tag pointerCategory, _Range_checked_iterator_tag checkedCategory)
	{
		while (_First != _Last)
		{
			// Both pointers are decremented before use, so they always act as one-past-the-end
			// positions.
			_Last = (Ogre.EdgeData.EdgeGroup *) ((byte *) _Last - 40);
			_Dest = (Ogre.EdgeData.EdgeGroup *) ((byte *) _Dest - 40);
			pyf(_Dest, _Last);
		}
		
		Ogre.EdgeData.EdgeGroup *result = _Dest;
		return result;
	}
	
	internal unsafe static Ogre.Vector4 *qql (bmv *_It, _Different_checked_iterator_base_type_tag baseTag)
	{
		Ogre.Vector4 *vector4;
		vector4 = qqo(_It);
		return vector4;
	}
	
	/// <summary>
	/// Same backward walk as qqk, with a 16-byte stride and zxh called per element; 4 elements move
	/// _Dest back 64 bytes.
	/// </summary>
	internal unsafe static Ogre.Vector4 *qqm (Ogre.Vector4 *_First, Ogre.Vector4 *_Last, Ogre.Vector4 *_Dest, forward_iterator_tag iteratorCategory, _Nonscalar_ptr_iterator_tag pointerCategory, _Range_checked_iterator_tag checkedCategory)
	{
		while (_First != _Last)
		{
			_Last = (Ogre.Vector4 *) ((byte *) _Last - 16);
			_Dest = (Ogre.Vector4 *) ((byte *) _Dest - 16);
			zxh(_Dest, _Last);
		}
		
		Ogre.Vector4 *result = _Dest;
		return result;
	}
	
	/// <summary>
	/// Reads the 32-bit int at offset 4 of the iterator and reinterprets it as a pointer. qqo
	/// through qqw below apply the same read to other iterator types.
	/// </summary>
	internal unsafe static Ogre.Vector4 *qqn (bmm *iterator)
	{
		Ogre.Vector4 *vector4 = (Ogre.Vector4 *) *(int *) ((byte *) iterator + 4);
		return vector4;
	}
	
	internal unsafe static Ogre.Vector4 *qqo (bmv *iterator)
	{
		Ogre.Vector4 *vector4 = (Ogre.Vector4 *) *(int *) ((byte *) iterator + 4);
		return vector4;
	}
	
	internal unsafe static sbyte *qqp (bmo *iterator)
	{
		sbyte *pointer = (sbyte *) *(int *) ((byte *) iterator + 4);
		return pointer;
	}
	
	internal unsafe static sbyte *qqq (bmw *iterator)
	{
		sbyte *pointer = (sbyte *) *(int *) ((byte *) iterator + 4);
		return pointer;
	}
	
	internal unsafe static Ogre.EdgeData.Triangle *qqr (bmq *iterator)
	{
		Ogre.EdgeData.Triangle *triangle = (Ogre.EdgeData.Triangle *) *(int *) ((byte *) iterator + 4);
		return triangle;
	}
	
	internal unsafe static Ogre.EdgeData.Triangle *qqs (bmx *iterator)
	{
		Ogre.EdgeData.Triangle *triangle = (Ogre.EdgeData.Triangle *) *(int *) ((byte *) iterator + 4);
		return triangle;
	}
	
	internal unsafe static Ogre.EdgeData.Edge *qqt (bms *iterator)
	{
		Ogre.EdgeData.Edge *edge = (Ogre.EdgeData.Edge *) *(int *) ((byte *) iterator + 4);
		return edge;
	}
	
	internal unsafe static Ogre.EdgeData.Edge *qqu (bmy *iterator)
	{
		Ogre.EdgeData.Edge *edge = (Ogre.EdgeData.Edge *) *(int *) ((byte *) iterator + 4);
		return edge;
	}
	
	internal unsafe static Ogre.EdgeData.EdgeGroup *qqv (bmu *iterator)
	{
		Ogre.EdgeData.EdgeGroup *edgeGroup = (Ogre.EdgeData.EdgeGroup *) *(int *) ((byte *) iterator + 4);
		return edgeGroup;
	}
	
	internal unsafe static Ogre.EdgeData.EdgeGroup *qqw (bmz *iterator)
	{
		Ogre.EdgeData.EdgeGroup *edgeGroup = (Ogre.EdgeData.EdgeGroup *) *(int *) ((byte *) iterator + 4);
		return edgeGroup;
	}
	
	/// <summary>
	/// Writes the byte at *_Val into _Count consecutive bytes starting at _First, re-reading *_Val
	/// on every pass. A count of 0 writes nothing; a count of 3 fills _First.._First+2.
	/// </summary>
	internal unsafe static void qqi (sbyte *_First, uint _Count, sbyte *_Val, _Range_checked_iterator_tag checkedCategory)
	{
		// The update clause decrements _Count once per pass and advances _First by one byte.
		for (; _Count > 0; _Count = --_Count, _First++)
		{
			*_First = *_Val;
		}
	}
	
	/// <summary>
	/// Adds the int at offset 0 to the long at offset 8, after truncating the long to 32 bits; for
	/// example 5 and 20 give 25.
	/// </summary>
	internal unsafe static int qqx (aoh *source)
	{
		int first = *(int *) source;
		int result = first + (int) *(long *) ((byte *) source + 8);
		return result;
	}
	
	/// <summary>
	/// Runs qtt on the structure, then calls delete only when bit 0 of flags is set. Flags 0 tears
	/// down in place; flags 1 also releases the memory. The pointer is returned either way, so
	/// after a call with bit 0 set it no longer points at live memory.
	/// </summary>
	internal unsafe static void *qqy (bop *vector, uint flags)
	{
		qtt(vector);
		if ((flags & 1) != 0)
		{
			delete(vector);
		}
		
		void *result = vector;
		return result;
	}
	
	/// <summary>
	/// Casts both pointers to bot, lets qsj do the work and returns target so calls can be chained.
	/// </summary>
	internal unsafe static bos *qqz (bos *target, bos *source)
	{
		qsj((bot *) target, (bot *) source);
		bos *result = target;
		return result;
	}
	
	/// <summary>
	/// Same teardown-then-optional-delete pattern as qqy, with qre (which forwards to qsi) as the
	/// cleanup step.
	/// </summary>
	internal unsafe static void *qra (bos *container, uint flags)
	{
		qre(container);
		if ((flags & 1) != 0)
		{
			delete(container);
		}
		
		void *result = container;
		return result;
	}
	
	/// <summary>
	/// Same pattern as qqy, with qrm as the cleanup step.
	/// </summary>
	internal unsafe static void *qrb (oh *vector, uint flags)
	{
		qrm(vector);
		if ((flags & 1) != 0)
		{
			delete(vector);
		}
		
		void *result = vector;
		return result;
	}
	
	/// <summary>
	/// Forwards to qsa, which skips the work when both pointers are equal.
	/// </summary>
	internal unsafe static bou *qrc (bou *target, bou *source)
	{
		qsa((bph *)target, (bph *)source);
		bou *result = target;
		return result;
	}
	
	/// <summary>
	/// Same pattern as qqy, with qrf (which forwards to qrz) as the cleanup step.
	/// </summary>
	internal unsafe static void *qrd (bou *container, uint flags)
	{
		qrf(container);
		if ((flags & 1) != 0)
		{
			delete(container);
		}
		
		void *result = container;
		return result;
	}
	
	internal unsafe static void qre (bos *container)
	{
		qsi((bot *) container);
	}
	
	internal unsafe static void qrf (bou *container)
	{
		qrz((bph *)container);
	}
	
	/// <summary>
	/// Same pattern for a MeshLodUsage, cleaned up by qrh.
	/// </summary>
	internal unsafe static void *qrg (Ogre.MeshLodUsage *usage, uint flags)
	{
		qrh(usage);
		if ((flags & 1) != 0)
		{
			delete(usage);
		}
		
		void *result = usage;
		return result;
	}
	
	internal unsafe static void qri (bpk *container)
	{
		zcb((dh *) container);
	}
	
	/// <summary>
	/// Wraps the native CLRObject in a new Mogre.Entity and passes both to gwd.
	/// </summary>
	internal unsafe static void qrj (CLRObject *pClrObj)
	{
		gwd(pClrObj, new Mogre.Entity(pClrObj));
	}
	
	/// <summary>
	/// Same as qrj, but wraps the object in a Mogre.EntityFactory.
	/// </summary>
	internal unsafe static void qrk (CLRObject *pClrObj)
	{
		gwd(pClrObj, new Mogre.EntityFactory(pClrObj));
	}
	
	/// <summary>
	/// Assigns _Right's slots to vector, choosing one of four cases by comparing _Right's size with
	/// vector's size and capacity. Self-assignment returns at once. Sizes count 4-byte slots
	/// between offsets 12 and 16.
	/// </summary>
	internal unsafe static oh *qrn (oh *vector, oh *_Right)
	{
		Ogre.SubMesh **middle;
		oh *result;
		if (vector != _Right)
		{
			// An empty source always goes to qrw, whatever vector holds.
			if (qrs(_Right) == 0)
			{
				qrw(vector);
			}
			else if (qrs(_Right) <= qrs(vector))
			{
				// _Right fits within vector's current size. rcv gets _Right's start and end plus
				// vector's start, and qvx then gets the span from rcv's result to vector's old
				// end. Finally the end is reset to start plus _Right's size; for sizes 3 into 5,
				// it moves back from start+5 to start+3.
				Ogre.SubMesh **copiedEnd = rcv(*(Ogre.SubMesh ***) ((byte *) _Right + 12), *(Ogre.SubMesh ***) ((byte *) _Right + 16), *(Ogre.SubMesh ***) ((byte *) vector + 12));
				qvx(vector, copiedEnd, *(Ogre.SubMesh ***) ((byte *) vector + 16));
				*(Ogre.SubMesh ***) ((byte *) vector + 16) = *(Ogre.SubMesh ***) ((byte *) vector + 12) + qrs(_Right);
			}
			else if (qrs(_Right) <= qrp(vector))
			{
				// _Right is larger than vector's size but fits its capacity. As many leading slots
				// of _Right as vector now holds go through rcv onto vector's start. The rest, from
				// middle to _Right's end, go to rcw at vector's old end, and rcw's result becomes
				// the new end. Example: size 2, capacity 8, _Right size 5 gives two slots via rcv
				// and three via rcw.
				middle = *(Ogre.SubMesh ***) ((byte *) _Right + 12) + qrs(vector);
				rcv(*(Ogre.SubMesh ***) ((byte *) _Right + 12), middle, *(Ogre.SubMesh ***) ((byte *) vector + 12));
				*(Ogre.SubMesh ***) ((byte *) vector + 16) = rcw(vector, middle, *(Ogre.SubMesh ***) ((byte *) _Right + 16), *(Ogre.SubMesh ***) ((byte *) vector + 16));
			}
			else
			{
				// Capacity is too small. If storage exists (start non-zero), qvx gets all used
				// slots, then qwd gets the offset-8 sub-object, the start and the capacity in
				// slots, computed as (offset 20 minus offset 12) >> 2.
				if (*(int *) ((byte *) vector + 12) != 0)
				{
					qvx(vector, *(Ogre.SubMesh ***) ((byte *) vector + 12), *(Ogre.SubMesh ***) ((byte *) vector + 16));
					qwd((bpn *) ((byte *) vector + 8), *(Ogre.SubMesh ***) ((byte *) vector + 12), (uint) (*(int *) ((byte *) vector + 20) - *(int *) ((byte *) vector + 12) >> 2));
				}
				
				// The end is set from rcw, copying _Right's whole range to vector's start, only
				// when qvw(vector, _Right's size) returns true; otherwise the end is left
				// untouched.
				if (qvw(vector, qrs(_Right)))
				{
					*(Ogre.SubMesh ***) ((byte *) vector + 16) = rcw(vector, *(Ogre.SubMesh ***) ((byte *) _Right + 12), *(Ogre.SubMesh ***) ((byte *) _Right + 16), *(Ogre.SubMesh ***) ((byte *) vector + 12));
				}
			}
		}
		
		result = vector;
		return result;
	}
	
	/// <summary>
	/// Capacity in 4-byte slots is (end of storage minus start) &gt;&gt; 2, or 0 when start is
	/// null; start 0x1000 and storage end 0x1020 give 8.
	/// </summary>
	internal unsafe static uint qrp (oh *vector)
	{
		int capacity;
		if (*(int *) ((byte *) vector + 12) == 0)
		{
			capacity = 0;
		}
		else
		{
			capacity = *(int *) ((byte *) vector + 20) - *(int *) ((byte *) vector + 12) >> 2;
		}
		
		uint result = (uint) capacity;
		return result;
	}
	
	/// <summary>
	/// The qrq overloads place the iterator at vector's start (offset 12) and the qrr overloads at
	/// its end (offset 16), each with vector passed as the owning container.
	/// </summary>
	internal unsafe static md *qrq (oh *vector, md *iterator)
	{
		qsr(iterator, *(int *) ((byte *) vector + 12), (_Container_base_aux *) vector);
		md *result = iterator;
		return result;
	}
	
	internal unsafe static aeh *qrq (oh *vector, aeh *iterator)
	{
		qsv(iterator, *(int *) ((byte *) vector + 12), (_Container_base_aux *) vector);
		aeh *result = iterator;
		return result;
	}
	
	internal unsafe static md *qrr (oh *vector, md *iterator)
	{
		qsr(iterator, *(int *) ((byte *) vector + 16), (_Container_base_aux *) vector);
		md *result = iterator;
		return result;
	}
	
	internal unsafe static aeh *qrr (oh *vector, aeh *iterator)
	{
		qsv(iterator, *(int *) ((byte *) vector + 16), (_Container_base_aux *) vector);
		aeh *result = iterator;
		return result;
	}
	
	/// <summary>
	/// Size in slots; the subtraction binds before the shift. Start 0x1000 and end 0x100C give 3.
	/// </summary>
	internal unsafe static uint qrs (oh *vector)
	{
		uint size = (uint) (*(int *) ((byte *) vector + 16) - *(int *) ((byte *) vector + 12) >> 2);
		return size;
	}
	
	/// <summary>
	/// True exactly when qrs reports zero.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool qrt (oh *vector)
	{
		bool isEmpty;
		int flag;
		if (qrs(vector) == 0)
		{
			flag = 1;
		}
		else
		{
			flag = 0;
		}
		
		bool value = flag != 0;
		isEmpty = value;
		return isEmpty;
	}
	
	/// <summary>
	/// Does nothing on an empty array. Otherwise the last slot, from end-1 to end, goes to qvx, and
	/// the end then moves back one slot (4 bytes).
	/// </summary>
	internal unsafe static void qru (oh *vector)
	{
		if (!qrt(vector))
		{
			qvx(vector, *(Ogre.SubMesh ***) ((byte *) vector + 16) - 1, *(Ogre.SubMesh ***) ((byte *) vector + 16));
			*(Ogre.SubMesh ***) ((byte *) vector + 16) = *(Ogre.SubMesh ***) ((byte *) vector + 16) - 1;
		}
	}
	
	/// <summary>
	/// Self-assignment is skipped; otherwise qwh does the work.
	/// </summary>
	internal unsafe static bph *qsa (bph *map, bph *_Right)
	{
		if (map != _Right)
		{
			qwh(map, _Right);
		}
		
		bph *result = map;
		return result;
	}
	
	/// <summary>
	/// The qsb and qsc overloads pass the iterator to qwp and qwq respectively, on the sub-object
	/// at offset 8, and return the same iterator pointer.
	/// </summary>
	internal unsafe static bov.bpa *qsb (bph *map, bov.bpa *iterator)
	{
		qwp((bov *) ((byte *) map + 8), iterator);
		bov.bpa *result = iterator;
		return result;
	}
	
	internal unsafe static bov.boy *qsb (bph *map, bov.boy *iterator)
	{
		qwp((bov *) ((byte *) map + 8), iterator);
		bov.boy *result = iterator;
		return result;
	}
	
	internal unsafe static bov.bpa *qsc (bph *map, bov.bpa *iterator)
	{
		qwq((bov *) ((byte *) map + 8), iterator);
		bov.bpa *result = iterator;
		return result;
	}
	
	internal unsafe static bov.boy *qsc (bph *map, bov.boy *iterator)
	{
		qwq((bov *) ((byte *) map + 8), iterator);
		bov.boy *result = iterator;
		return result;
	}
	
	/// <summary>
	/// Size comes from qws and emptiness from qwt, both read from the offset-8 sub-object.
	/// </summary>
	internal unsafe static uint qsd (bph *map)
	{
		uint size = qws((bov *) ((byte *) map + 8));
		return size;
	}
	
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool qse (bph *map)
	{
		bool isEmpty = qwt((bov *) ((byte *) map + 8));
		return isEmpty;
	}
	
	/// <summary>
	/// qwv runs on the offset-8 sub-object before qwj receives the whole structure and 8.
	/// </summary>
	internal unsafe static void qsg (bph *map)
	{
		qwv((bov *) ((byte *) map + 8));
		qwj(map, 8);
	}
	
	/// <summary>
	/// The qsk overloads start the iterator from the word qxh points at; the qsl overloads use the
	/// word at offset 24 instead. Both tie the iterator to list.
	/// </summary>
	internal unsafe static bot.iterator *qsk (bot *list, bot.iterator *iterator)
	{
		qun(iterator, *(int *) qxh(list), list);
		bot.iterator *result = iterator;
		return result;
	}
	
	internal unsafe static bot.const_iterator *qsk (bot *list, bot.const_iterator *iterator)
	{
		quq(iterator, *(int *) qxh(list), list);
		bot.const_iterator *result = iterator;
		return result;
	}
	
	internal unsafe static bot.iterator *qsl (bot *list, bot.iterator *iterator)
	{
		qun(iterator, *(int *) ((byte *) list + 24), list);
		bot.iterator *result = iterator;
		return result;
	}
	
	internal unsafe static bot.const_iterator *qsl (bot *list, bot.const_iterator *iterator)
	{
		quq(iterator, *(int *) ((byte *) list + 24), list);
		bot.const_iterator *result = iterator;
		return result;
	}
	
	/// <summary>
	/// The element count is stored directly at offset 28, so it is read without any traversal.
	/// </summary>
	internal unsafe static uint qsn (bot *list)
	{
		uint size = (uint) *(int *) ((byte *) list + 28);
		return size;
	}
	
	/// <summary>
	/// True exactly when qsn returns 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool qso (bot *list)
	{
		bool isEmpty;
		int flag;
		if (qsn(list) == 0)
		{
			flag = 1;
		}
		else
		{
			flag = 0;
		}
		
		bool value = flag != 0;
		isEmpty = value;
		return isEmpty;
	}
	
	internal unsafe static void qsq (bot *list)
	{
		// qxg must receive the value behind qxm before the next line overwrites it with the
		// offset-24 word. Afterwards the count is 0, and the words behind qxm, qxh and qxl all
		// equal the offset-24 word.
		qxg(list, *((int *) qxm(list)));
		*((int *) qxm(list)) = *(int *) ((byte *) list + 24);
		*(int *) ((byte *) list + 28) = 0;
		*((int *) qxh(list)) = *(int *) ((byte *) list + 24);
		*((int *) qxl(list)) = *(int *) ((byte *) list + 24);
	}
	
	/// <summary>
	/// The md methods reinterpret the iterator as aeh and return the same pointer, so they share
	/// aeh's checked logic.
	/// </summary>
	internal unsafe static md *qsr (md *iterator)
	{
		qsv((aeh *)iterator);
		return iterator;
	}
	
	internal unsafe static md *qss (md *iterator)
	{
		qsw((aeh *)iterator);
		md *result = iterator;
		return result;
	}
	
	internal unsafe static md *qst (md *iterator)
	{
		qsx((aeh *)iterator);
		md *result = iterator;
		return result;
	}
	
	/// <summary>
	/// After qvi runs, the position word at offset 4 is zeroed.
	/// </summary>
	internal unsafe static aeh *qsv (aeh *iterator)
	{
		qvi((aek *)iterator);
		*((int *) ((byte *) iterator + 4)) = 0;
		return iterator;
	}
	
	/// <summary>
	/// Checked increment. gis must hold, and the position, compared unsigned, must be below the
	/// word at offset 16 of the container gir returns; either failure is reported through
	/// _invalid_parameter_noinfo. The position then advances 4 bytes, which is one pointer slot.
	/// </summary>
	internal unsafe static aeh *qsw (aeh *iterator)
	{
		if (!gis((_Iterator_base_aux *) iterator))
		{
			_invalid_parameter_noinfo();
		}
		
		uint last = (uint) *((int *) ((byte *) gir((_Iterator_base_aux *) iterator) + 16));
		if ((uint) *((int *) ((byte *) iterator + 4)) >= last)
		{
			_invalid_parameter_noinfo();
		}
		
		*(int *) ((byte *) iterator + 4) = *(int *) ((byte *) iterator + 4) + 4;
		aeh *result = iterator;
		return result;
	}
	
	/// <summary>
	/// Checked decrement. The position must be strictly above the owner's start word at offset 12,
	/// so stepping back from the first slot is reported. The position then moves back 4 bytes.
	/// </summary>
	internal unsafe static aeh *qsx (aeh *iterator)
	{
		if (!gis((_Iterator_base_aux *) iterator))
		{
			_invalid_parameter_noinfo();
		}
		
		uint first = (uint) *((int *) ((byte *) gir((_Iterator_base_aux *) iterator) + 12));
		if ((uint) *((int *) ((byte *) iterator + 4)) <= first)
		{
			_invalid_parameter_noinfo();
		}
		
		*(int *) ((byte *) iterator + 4) = *(int *) ((byte *) iterator + 4) - 4;
		aeh *result = iterator;
		return result;
	}
	
	/// <summary>
	/// Checks gis on the left iterator and gip on the pair, then compares the position words. Note
	/// that (int*)_Right + 1 addresses the same offset 4.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool qsy (aeh *iterator, aeh *_Right)
	{
		if (!gis((_Iterator_base_aux *) iterator) || !gip((_Iterator_base_aux *) iterator, (_Iterator_base_aux *) _Right))
		{
			_invalid_parameter_noinfo();
		}
		
		bool isEqual;
		int flag;
		if (*((int *) ((byte *) iterator + 4)) == *((int *) _Right + 1))
		{
			flag = 1;
		}
		else
		{
			flag = 0;
		}
		
		bool value = flag != 0;
		isEqual = value;
		return isEqual;
	}
	
	/// <summary>
	/// The qtd overloads wrap qxy's result for _Keyval into an iterator tied to map, and the qte
	/// overloads do the same with qxz. The mutable and const variants differ only in using hwd or
	/// hwg.
	/// </summary>
	internal unsafe static mm.iterator *qtd (mm *map, mm.iterator *iterator, dh *_Keyval)
	{
		hwd(iterator, qxy(map, _Keyval), map);
		mm.iterator *result = iterator;
		return result;
	}
	
	internal unsafe static mm.const_iterator *qtd (mm *map, mm.const_iterator *iterator, dh *_Keyval)
	{
		hwg(iterator, qxy(map, _Keyval), map);
		mm.const_iterator *result = iterator;
		return result;
	}
	
	internal unsafe static mm.iterator *qte (mm *map, mm.iterator *iterator, dh *_Keyval)
	{
		hwd(iterator, qxz(map, _Keyval), map);
		mm.iterator *result = iterator;
		return result;
	}
	
	internal unsafe static mm.const_iterator *qte (mm *map, mm.const_iterator *iterator, dh *_Keyval)
	{
		hwg(iterator, qxz(map, _Keyval), map);
		mm.const_iterator *result = iterator;
		return result;
	}
	
	/// <summary>
	/// Same pattern as qtd and qte: qti uses qye and qtj uses qyf, with hvw or hvz building the
	/// iterator.
	/// </summary>
	internal unsafe static mk.iterator *qti (mk *map, mk.iterator *iterator, Ogre.Entity **_Keyval)
	{
		hvw(iterator, qye(map, _Keyval), map);
		mk.iterator *result = iterator;
		return result;
	}
	
	internal unsafe static mk.const_iterator *qti (mk *map, mk.const_iterator *iterator, Ogre.Entity **_Keyval)
	{
		hvz(iterator, qye(map, _Keyval), map);
		mk.const_iterator *result = iterator;
		return result;
	}
	
	internal unsafe static mk.iterator *qtj (mk *map, mk.iterator *iterator, Ogre.Entity **_Keyval)
	{
		hvw(iterator, qyf(map, _Keyval), map);
		mk.iterator *result = iterator;
		return result;
	}
	
	internal unsafe static mk.const_iterator *qtj (mk *map, mk.const_iterator *iterator, Ogre.Entity **_Keyval)
	{
		hvz(iterator, qyf(map, _Keyval), map);
		mk.const_iterator *result = iterator;
		return result;
	}
	
	/// <summary>
	/// Mutable access reuses the const version's checks through a cast.
	/// </summary>
	internal unsafe static Ogre.Entity **qtk (mk.iterator *iterator)
	{
		Ogre.Entity **entity = qtl((mk.const_iterator *)iterator);
		return entity;
	}
	
	/// <summary>
	/// Two checks run before jfc is applied to the position word: gis must hold, and the position
	/// must differ from the word at offset 24 of the owner gir returns.
	/// </summary>
	internal unsafe static Ogre.Entity **qtl (mk.const_iterator *iterator)
	{
		if (!gis((_Iterator_base_aux *) iterator))
		{
			_invalid_parameter_noinfo();
		}
		
		if (*((int *) ((byte *) iterator + 4)) == *((int *) ((byte *) gir((_Iterator_base_aux *) iterator) + 24)))
		{
			_invalid_parameter_noinfo();
		}
		
		Ogre.Entity **entity = jfc(*((int *) ((byte *) iterator + 4)));
		return entity;
	}
	
	/// <summary>
	/// Forwards to qyi, and qtn below forwards to qyj.
	/// </summary>
	internal unsafe static aet *qtm (mm.iterator *iterator)
	{
		aet *value = qyi(iterator);
		return value;
	}
	
	internal unsafe static aet *qtn (mm.const_iterator *iterator)
	{
		aet *value = qyj(iterator);
		return value;
	}
	
	/// <summary>
	/// Compares the iterator at offset 0 of range with the one at offset 8 via ixk and returns
	/// ixk's result.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool qtp (Ogre.mp *range)
	{
		bool isDone = ixk((mm.const_iterator *)range, (mm.const_iterator *) ((byte *) range + 8));
		return isDone;
	}
	
	/// <summary>
	/// Same four-case assignment as qrn, for IndexData slots. Here rde, rdf, qyn, qyt, qym and qud
	/// take the roles of rcv, rcw, qvx, qwd, qvw and qrw.
	/// </summary>
	internal unsafe static bop *qtu (bop *vector, bop *_Right)
	{
		Ogre.IndexData **middle;
		bop *result;
		if (vector != _Right)
		{
			if (qtz(_Right) == 0)
			{
				qud(vector);
			}
			else if (qtz(_Right) <= qtz(vector))
			{
				Ogre.IndexData **copiedEnd = rde(*(Ogre.IndexData ***) ((byte *) _Right + 12), *(Ogre.IndexData ***) ((byte *) _Right + 16), *(Ogre.IndexData ***) ((byte *) vector + 12));
				qyn(vector, copiedEnd, *(Ogre.IndexData ***) ((byte *) vector + 16));
				*(Ogre.IndexData ***) ((byte *) vector + 16) = *(Ogre.IndexData ***) ((byte *) vector + 12) + qtz(_Right);
			}
			else if (qtz(_Right) <= qtw(vector))
			{
				middle = *(Ogre.IndexData ***) ((byte *) _Right + 12) + qtz(vector);
				rde(*(Ogre.IndexData ***) ((byte *) _Right + 12), middle, *(Ogre.IndexData ***) ((byte *) vector + 12));
				*(Ogre.IndexData ***) ((byte *) vector + 16) = rdf(vector, middle, *(Ogre.IndexData ***) ((byte *) _Right + 16), *(Ogre.IndexData ***) ((byte *) vector + 16));
			}
			else
			{
				if (*(int *) ((byte *) vector + 12) != 0)
				{
					qyn(vector, *(Ogre.IndexData ***) ((byte *) vector + 12), *(Ogre.IndexData ***) ((byte *) vector + 16));
					qyt((bpu *) ((byte *) vector + 8), *(Ogre.IndexData ***) ((byte *) vector + 12), (uint) (*(int *) ((byte *) vector + 20) - *(int *) ((byte *) vector + 12) >> 2));
				}
				
				if (qym(vector, qtz(_Right)))
				{
					*(Ogre.IndexData ***) ((byte *) vector + 16) = rdf(vector, *(Ogre.IndexData ***) ((byte *) _Right + 12), *(Ogre.IndexData ***) ((byte *) _Right + 16), *(Ogre.IndexData ***) ((byte *) vector + 12));
				}
			}
		}
		
		result = vector;
		return result;
	}
	
	/// <summary>
	/// Same capacity rule as qrp, including 0 when the start is null.
	/// </summary>
	internal unsafe static uint qtw (bop *vector)
	{
		int capacity;
		if (*(int *) ((byte *) vector + 12) == 0)
		{
			capacity = 0;
		}
		else
		{
			capacity = *(int *) ((byte *) vector + 20) - *(int *) ((byte *) vector + 12) >> 2;
		}
		
		uint result = (uint) capacity;
		return result;
	}
	
	/// <summary>
	/// qtx places the iterator at offset 12 (the start) and qty at offset 16 (the end), with vector
	/// as owner.
	/// </summary>
	internal unsafe static boq *qtx (bop *vector, boq *iterator)
	{
		quf(iterator, *(int *) ((byte *) vector + 12), (_Container_base_aux *) vector);
		boq *result = iterator;
		return result;
	}
	
	internal unsafe static bor *qtx (bop *vector, bor *iterator)
	{
		quj(iterator, *(int *) ((byte *) vector + 12), (_Container_base_aux *) vector);
		bor *result = iterator;
		return result;
	}
	
	internal unsafe static boq *qty (bop *vector, boq *iterator)
	{
		quf(iterator, *(int *) ((byte *) vector + 16), (_Container_base_aux *) vector);
		boq *result = iterator;
		return result;
	}
	
	internal unsafe static bor *qty (bop *vector, bor *iterator)
	{
		quj(iterator, *(int *) ((byte *) vector + 16), (_Container_base_aux *) vector);
		bor *result = iterator;
		return result;
	}
	
	/// <summary>
	/// Same slot count as qrs: (offset 16 minus offset 12) &gt;&gt; 2.
	/// </summary>
	internal unsafe static uint qtz (bop *vector)
	{
		uint size = (uint) (*(int *) ((byte *) vector + 16) - *(int *) ((byte *) vector + 12) >> 2);
		return size;
	}
	
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool qua (bop *vector)
	{
		bool isEmpty;
		int flag;
		if (qtz(vector) == 0)
		{
			flag = 1;
		}
		else
		{
			flag = 0;
		}
		
		bool value = flag != 0;
		isEmpty = value;
		return isEmpty;
	}
	
	/// <summary>
	/// Same as qru: does nothing when empty, otherwise passes the last slot to qyn and moves the
	/// end back 4 bytes.
	/// </summary>
	internal unsafe static void qub (bop *vector)
	{
		if (!qua(vector))
		{
			qyn(vector, *(Ogre.IndexData ***) ((byte *) vector + 16) - 1, *(Ogre.IndexData ***) ((byte *) vector + 16));
			*(Ogre.IndexData ***) ((byte *) vector + 16) = *(Ogre.IndexData ***) ((byte *) vector + 16) - 1;
		}
	}
	
	/// <summary>
	/// The boq methods reinterpret the iterator as bor and return the same pointer.
	/// </summary>
	internal unsafe static boq *quf (boq *iterator)
	{
		quj((bor *)iterator);
		return iterator;
	}
	
	internal unsafe static boq *qug (boq *iterator)
	{
		quk((bor *)iterator);
		boq *result = iterator;
		return result;
	}
	
	internal unsafe static boq *quh (boq *iterator)
	{
		qul((bor *)iterator);
		boq *result = iterator;
		return result;
	}
	
	/// <summary>
	/// Resets the iterator through qvk, then zeroes its position word.
	/// </summary>
	internal unsafe static bor *quj (bor *iterator)
	{
		qvk((bpy *)iterator);
		*((int *) ((byte *) iterator + 4)) = 0;
		return iterator;
	}
	
	/// <summary>
	/// Same bounds rule as qsw: the position must stay below the owner's offset-16 word, then it
	/// advances 4 bytes.
	/// </summary>
	internal unsafe static bor *quk (bor *iterator)
	{
		if (!gis((_Iterator_base_aux *) iterator))
		{
			_invalid_parameter_noinfo();
		}
		
		uint last = (uint) *((int *) ((byte *) gir((_Iterator_base_aux *) iterator) + 16));
		if ((uint) *((int *) ((byte *) iterator + 4)) >= last)
		{
			_invalid_parameter_noinfo();
		}
		
		*(int *) ((byte *) iterator + 4) = *(int *) ((byte *) iterator + 4) + 4;
		bor *result = iterator;
		return result;
	}
	
	/// <summary>
	/// Mirror of qsx: the position must be above the owner's offset-12 word, then it moves back 4
	/// bytes.
	/// </summary>
	internal unsafe static bor *qul (bor *iterator)
	{
		if (!gis((_Iterator_base_aux *) iterator))
		{
			_invalid_parameter_noinfo();
		}
		
		uint first = (uint) *((int *) ((byte *) gir((_Iterator_base_aux *) iterator) + 12));
		if ((uint) *((int *) ((byte *) iterator + 4)) <= first)
		{
			_invalid_parameter_noinfo();
		}
		
		*(int *) ((byte *) iterator + 4) = *(int *) ((byte *) iterator + 4) - 4;
		bor *result = iterator;
		return result;
	}
	
	/// <summary>
	/// Same equality check as qsy.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool qum (bor *iterator, bor *_Right)
	{
		if (!gis((_Iterator_base_aux *) iterator) || !gip((_Iterator_base_aux *) iterator, (_Iterator_base_aux *) _Right))
		{
			_invalid_parameter_noinfo();
		}
		
		bool isEqual;
		int flag;
		if (*((int *) ((byte *) iterator + 4)) == *((int *) _Right + 1))
		{
			flag = 1;
		}
		else
		{
			flag = 0;
		}
		
		bool value = flag != 0;
		isEqual = value;
		return isEqual;
	}
	
	/// <summary>
	/// The bot.iterator methods forward to the const_iterator versions through a cast.
	/// </summary>
	internal unsafe static bot.iterator *qun (bot.iterator *iterator)
	{
		quq((bot.const_iterator *)iterator);
		return iterator;
	}
	
	internal unsafe static bot.iterator *quo (bot.iterator *iterator)
	{
		qur((bot.const_iterator *)iterator);
		bot.iterator *result = iterator;
		return result;
	}
	
	internal unsafe static bot.iterator *qup (bot.iterator *iterator)
	{
		qus((bot.const_iterator *)iterator);
		bot.iterator *result = iterator;
		return result;
	}
	
	/// <summary>
	/// Runs qvl, then zeroes the position word.
	/// </summary>
	internal unsafe static bot.const_iterator *quq (bot.const_iterator *iterator)
	{
		qvl((bpz *)iterator);
		*((int *) ((byte *) iterator + 4)) = 0;
		return iterator;
	}
	
	/// <summary>
	/// qur and qus hand the actual step to qyz and qyy.
	/// </summary>
	internal unsafe static bot.const_iterator *qur (bot.const_iterator *iterator)
	{
		qyz(iterator);
		bot.const_iterator *result = iterator;
		return result;
	}
	
	internal unsafe static bot.const_iterator *qus (bot.const_iterator *iterator)
	{
		qyy(iterator);
		bot.const_iterator *result = iterator;
		return result;
	}
	
	/// <summary>
	/// Same equality check as qsy.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool qut (bot.const_iterator *iterator, bot.const_iterator *_Right)
	{
		if (!gis((_Iterator_base_aux *) iterator) || !gip((_Iterator_base_aux *) iterator, (_Iterator_base_aux *) _Right))
		{
			_invalid_parameter_noinfo();
		}
		
		bool isEqual;
		int flag;
		if (*((int *) ((byte *) iterator + 4)) == *((int *) _Right + 1))
		{
			flag = 1;
		}
		else
		{
			flag = 0;
		}
		
		bool value = flag != 0;
		isEqual = value;
		return isEqual;
	}
	
	/// <summary>
	/// The bov.bpa methods forward to the bov.boy versions through a cast.
	/// </summary>
	internal unsafe static bov.bpa *quu (bov.bpa *iterator)
	{
		qux((bov.boy *)iterator);
		return iterator;
	}
	
	internal unsafe static bov.bpa *quv (bov.bpa *iterator)
	{
		quy((bov.boy *)iterator);
		bov.bpa *result = iterator;
		return result;
	}
	
	internal unsafe static bov.bpa *quw (bov.bpa *iterator)
	{
		quz((bov.boy *)iterator);
		bov.bpa *result = iterator;
		return result;
	}
	
	/// <summary>
	/// Runs qvm, then zeroes the position word.
	/// </summary>
	internal unsafe static bov.boy *qux (bov.boy *iterator)
	{
		qvm((bqa *)iterator);
		*((int *) ((byte *) iterator + 4)) = 0;
		return iterator;
	}
	
	/// <summary>
	/// Checked step. The position must not equal the word at offset 20 of the owner gir returns.
	/// The position is then replaced by the int that qwm points to, so it follows a stored link
	/// instead of adding a fixed stride.
	/// </summary>
	internal unsafe static bov.boy *quy (bov.boy *iterator)
	{
		if (!gis((_Iterator_base_aux *) iterator))
		{
			_invalid_parameter_noinfo();
		}
		
		int head = *((int *) ((byte *) gir((_Iterator_base_aux *) iterator) + 20));
		if (*((int *) ((byte *) iterator + 4)) == head)
		{
			_invalid_parameter_noinfo();
		}
		
		int *nextNode = (int *) qwm(*((int *) ((byte *) iterator + 4)));
		*((int *) ((byte *) iterator + 4)) = *nextNode;
		bov.boy *result = iterator;
		return result;
	}
}
