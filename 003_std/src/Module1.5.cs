/*
 * Wraps raw native memory layouts of iterators, lists and vectors so that managed code can read
 * and move them through fixed byte offsets. The iterator helpers (rag, ran, rcm, rcn, rce) read or
 * move the position held at offset 4. Before doing so they check it against the begin and end
 * fields, at offsets 12 and 16, of the object gir returns. On any failed check they call the
 * native _invalid_parameter_noinfo. Copy helpers move runs of pointer-sized slots with native
 * memmove_s, and rax, rbs and rbw manage a buffer of 8-byte elements through offsets 12, 16 and
 * 20. The remaining members forward through tag arguments or return fixed values.
 */
using System.Runtime.InteropServices;
using System.Security;
using _List_position = stdext.bph._List_position;

internal partial class Module1
{
    /// <summary>
    /// Native entry point that every failed range or null check in this file calls. It takes no
    /// arguments, so the caller passes no detail about which check failed.
    /// </summary>
    [DllImport(Native.DLL, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static unsafe extern void _invalid_parameter_noinfo();
    /// <summary>
    /// ThisCall passes p0 as the native this pointer, so p0 must point at a live object of the
    /// layout zcb expects. It is reached only through rex, which passes the block at node offset 8.
    /// </summary>
    [DllImport(Native.DLL, SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static unsafe extern void zcb(std.dh* p0);
    /// <summary>
    /// Native deallocation used by rbd and by rev. The pointer must come from the matching native
    /// allocator.
    /// </summary>
    [DllImport(Native.DLL, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static unsafe extern void delete(void* p0);
    /// <summary>
    /// Native memmove_s takes the destination, the destination size in bytes, the source and the
    /// byte count, and it copes with overlapping ranges. Every caller here passes the same value
    /// for both sizes and ignores the int result.
    /// </summary>
    [DllImport(Native.DLL, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static unsafe extern int memmove_s(void* p0, uint p1, void* p2, uint p3);
    /// <summary>
    /// Moves the iterator at a by _Off elements of 4 bytes. The new position is checked before it
    /// is stored, and a is returned so calls can chain.
    /// </summary>
    internal static unsafe std.aeh* rag(std.aeh* a, int _Off)
    {
        // gis must accept the iterator before its position is compared against the bounds read
        // from gir's result.
        if (!gis((std._Iterator_base_aux*)a))
        {
            _invalid_parameter_noinfo();
        }
        // The candidate position is compared as unsigned against the begin at offset 12 and the
        // end at offset 16, and either bound may be equal. For example, with a position of 1000,
        // begin 1000, end 1008 and _Off 2, the candidate is 1008, which equals the end and passes.
        // An _Off of -1 gives 996, which is below the begin and fails.
        if ((uint)(*(int*)((int)a + 4) + _Off * 4) > (uint)(*(int*)((int)gir((std._Iterator_base_aux*)a) + 16)) || (uint)(*(int*)((int)a + 4) + _Off * 4) < (uint)(*(int*)((int)gir((std._Iterator_base_aux*)a) + 12)))
        {
            _invalid_parameter_noinfo();
        }
        *(int*)((int)a + 4) = *(int*)((int)a + 4) + _Off * 4;
        std.aeh* r = a;
        return r;
    }
    /// <summary>
    /// Reads nothing from a itself except the address of the block at offset 20, which it passes to
    /// nyf.
    /// </summary>
    internal static unsafe uint rah(std.mm* a)
    {
        uint r = nyf(((std.aco*)((int)a + 20)));
        return (uint)r;
    }
    /// <summary>
    /// The block at offset 20 goes to rbh, which ignores it, so the result is always 1073741823.
    /// </summary>
    internal static unsafe uint raj(std.mk* a)
    {
        uint r = rbh(((std.aci*)((int)a + 20)));
        return (uint)r;
    }
    /// <summary>
    /// maxSize is a positive constant, so the first branch is always taken and the result is always
    /// 1073741823. The argument is never read.
    /// </summary>
    internal static unsafe uint ram(std.bpu* a)
    {
        uint maxSize = 1073741823;
        uint size;
        if (0 < maxSize)
        {
            size = maxSize;
        }
        else
        {
            size = 1;
        }
        uint result = size;
        return (uint)result;
    }
    /// <summary>
    /// Same 4-byte stride advance and bounds check as rag, applied to a std.bor iterator.
    /// </summary>
    internal static unsafe std.bor* ran(std.bor* a, int _Off)
    {
        if (!gis((std._Iterator_base_aux*)a))
        {
            _invalid_parameter_noinfo();
        }
        if ((uint)(*(int*)((int)a + 4) + _Off * 4) > (uint)(*(int*)((int)gir((std._Iterator_base_aux*)a) + 16)) || (uint)(*(int*)((int)a + 4) + _Off * 4) < (uint)(*(int*)((int)gir((std._Iterator_base_aux*)a) + 12)))
        {
            _invalid_parameter_noinfo();
        }
        *(int*)((int)a + 4) = *(int*)((int)a + 4) + _Off * 4;
        std.bor* r = a;
        return r;
    }
    /// <summary>
    /// Delegates the whole setup to qux through a pointer cast and returns a unchanged.
    /// </summary>
    internal static unsafe std.bov.bpa* quu(std.bov.bpa* a, std.bqp._Node* _Pnode, std.bov* _Plist)
    {
        qux((std.bov.boy*)a, _Pnode, _Plist);
        return a;
    }
    /// <summary>
    /// Sets up the iterator, stores the node, and then registers the iterator with the list through
    /// gil.
    /// </summary>
    internal static unsafe std.bov.boy* qux(std.bov.boy* a, std.bqp._Node* _Pnode, std.bov* _Plist)
    {
        // qvm runs first so that the iterator's base state exists before the node pointer and the
        // container link are written.
        qvm((std.bqa*)a);
        *(int*)((int)a + 4) = (int)_Pnode;
        // The node is already stored at offset 4 before this null check. A null list is reported
        // only after that write.
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }
        gil((std._Iterator_base_aux*)a, (std._Container_base_aux*)_Plist);
        return a;
    }
    /// <summary>
    /// Returns the node pointer stored at offset 4 by qux.
    /// </summary>
    internal static unsafe std.bqp._Node* rao(std.bov.boy* a)
    {
        std.bqp._Node* r = (std.bqp._Node*)*(int*)((int)a + 4);
        return r;
    }
    /// <summary>
    /// Builds a list iterator in b from the node held in the position a, bound to _List. It returns
    /// b, which the caller owns.
    /// </summary>
    internal static unsafe std.bov.bpa* rap(_List_position* a, std.bov.bpa* b, std.bov* _List)
    {
        quu(b, rar(((std.bov.boz*)a)), _List);
        std.bov.bpa* r = b;
        return r;
    }
    /// <summary>
    /// Same setup as quu but goes through rbi, which has no null check on _Plist.
    /// </summary>
    internal static unsafe std.bov.bpb* raq(std.bov.bpb* a, std.bqp._Node* _Pnode, std.bov* _Plist)
    {
        rbi((std.bov.boz*)a, _Pnode, _Plist);
        return a;
    }
    /// <summary>
    /// Reads the node pointer at offset 4, using the same layout as rao.
    /// </summary>
    internal static unsafe std.bqp._Node* rar(std.bov.boz* a)
    {
        std.bqp._Node* r = (std.bqp._Node*)*(int*)((int)a + 4);
        return r;
    }
    /// <summary>
    /// Returns a and ignores b. The same pattern repeats in rbc, rdm, rdt, rdw, ree, reg, rek, ren,
    /// rer, ret and reu.
    /// </summary>
    internal static unsafe std.bqi* qwl(std.bqi* a, std.bqi* b)
    {
        return (std.bqi*)a;
    }
    /// <summary>
    /// Forwards to rdx, whose body is empty, so the call changes no memory.
    /// </summary>
    internal static unsafe void rau(std.brp* a, std.bqp._Node** _Ptr)
    {
        rdx((std.bqp._Node**)_Ptr);
    }
    /// <summary>
    /// Sets up the buffer fields: begin at offset 12, current at offset 16 and capacity end at
    /// offset 20. It returns true whenever _Capacity is nonzero.
    /// </summary>
    internal static unsafe bool rax(std.bqq* a, uint _Capacity)
    {
        *(int*)((int)a + 12) = 0;
        *(int*)((int)a + 16) = 0;
        *(int*)((int)a + 20) = 0;
        bool r;
        // All three fields are cleared first, so a zero capacity leaves an empty buffer and
        // returns false without allocating.
        if (_Capacity == 0)
        {
            r = false;
        }
        else
        {
            // rbu always yields 536870911, so only a request above that goes to rbx. That path
            // still returns true and leaves the fields zero unless rbx sets them.
            if (rbu(a) < _Capacity)
            {
                rbx();
            }
            else
            {
                *(int*)((int)a + 12) = (int)rbz(((std.brk*)((int)a + 8)), _Capacity);
                *(int*)((int)a + 16) = *(int*)((int)a + 12);
                *(int*)((int)a + 20) = *(int*)((int)a + 12) + (int)_Capacity * 8;
            }
            r = true;
        }
        return r;
    }
    /// <summary>
    /// Passes the range and the allocator block at offset 8 on to the three-argument rdz.
    /// </summary>
    internal static unsafe void raz(std.bqq* a, _List_position* _First, _List_position* _Last)
    {
        rdz((_List_position*)_First, (_List_position*)_Last, ((std.brk*)((int)a + 8)));
    }
    internal static unsafe std.brk* rbc(std.brk* a, std.brk* b)
    {
        return (std.brk*)a;
    }
    /// <summary>
    /// Frees _Ptr with native delete. The element count argument is ignored.
    /// </summary>
    internal static unsafe void rbd(std.brk* a, _List_position* _Ptr, uint __unnamed001)
    {
        delete(_Ptr);
    }
    /// <summary>
    /// Returns the address 12 bytes into the node, which is where the node's payload of type
    /// std.brq begins.
    /// </summary>
    internal static unsafe std.brq* rbe(std.bqf._Node* _Pnode)
    {
        std.brq* r = (std.brq*)((int)_Pnode + 12);
        return r;
    }
    /// <summary>
    /// Constant result as in ram: always 1073741823, whatever a holds.
    /// </summary>
    internal static unsafe uint rbh(std.aci* a)
    {
        uint maxSize = 1073741823;
        uint size;
        if (0 < maxSize)
        {
            size = maxSize;
        }
        else
        {
            size = 1;
        }
        uint result = size;
        return (uint)result;
    }
    /// <summary>
    /// Same setup as qux except that a null _Plist is passed straight to gil without a check.
    /// </summary>
    internal static unsafe std.bov.boz* rbi(std.bov.boz* a, std.bqp._Node* _Pnode, std.bov* _Plist)
    {
        qvm((std.bqa*)a);
        *(int*)((int)a + 4) = (int)_Pnode;
        gil((std._Iterator_base_aux*)a, (std._Container_base_aux*)_Plist);
        return a;
    }
    /// <summary>
    /// Delegates to rce, which validates _Ptr against the container and then stores it. It returns
    /// a for chaining.
    /// </summary>
    internal static unsafe std.bpi* rbn(std.bpi* a, _List_position* _Ptr, std._Container_base_aux* _Pvector)
    {
        rce((std.bpj*)a, (_List_position*)_Ptr, (std._Container_base_aux*)_Pvector);
        return a;
    }
    /// <summary>
    /// Allocates room for _Count nodes by calling reh with a second argument of 0. The allocator a
    /// is not read.
    /// </summary>
    internal static unsafe std.bqp._Node* rbq(std.brj* a, uint _Count)
    {
        std.bqp._Node* r = reh(_Count, 0);
        return r;
    }
    internal static unsafe void rbr(std.brp* a, std.bqp._Node** _Ptr, std.bqp._Node** _Val)
    {
        rei((std.bqp._Node**)_Ptr, (std.bqp._Node**)_Val);
    }
    /// <summary>
    /// A null begin pointer means no buffer has been set up, and it gives 0 capacity.
    /// </summary>
    internal static unsafe uint rbs(std.bqq* a)
    {
        int capacity;
        if (*(int*)((int)a + 12) == 0)
        {
            capacity = 0;
        }
        else
        {
            // Subtraction binds tighter than the shift, so this is (end - begin) >> 3, the count
            // of 8-byte elements. With begin 1000 and end 1024 the capacity is 3, matching the
            // example in rax.
            capacity = *(int*)((int)a + 20) - *(int*)((int)a + 12) >> 3;
        }
        uint result = (uint)capacity;
        return (uint)result;
    }
    /// <summary>
    /// Asks the allocator at offset 8 for its limit, which rck fixes at 536870911.
    /// </summary>
    internal static unsafe uint rbu(std.bqq* a)
    {
        uint r = rck(((std.brk*)((int)a + 8)));
        return (uint)r;
    }
    internal static unsafe void rbv(std.bqq* a, std.bpj _Where, uint _Count, _List_position* _Val)
    {
        rba((std.bqq*)a, (std.bpj)_Where, (uint)_Count, (_List_position*)_Val);
    }
    /// <summary>
    /// Fills _Count elements from _Val through rej and the allocator at offset 8. It returns the
    /// slot just past the filled run, so _Count 3 from 1000 returns 1024.
    /// </summary>
    internal static unsafe _List_position* rbw(std.bqq* a, _List_position* _Ptr, uint _Count, _List_position* _Val)
    {
        rej((_List_position*)_Ptr, (uint)_Count, (_List_position*)_Val, ((std.brk*)((int)a + 8)));
        _List_position* r = (_List_position*)((int)_Ptr + (int)(_Count * 8));
        return r;
    }
    /// <summary>
    /// Allocates _Count elements by calling rem with a second argument of 0.
    /// </summary>
    internal static unsafe _List_position* rbz(std.brk* a, uint _Count)
    {
        _List_position* r = rem(_Count, 0);
        return r;
    }
    /// <summary>
    /// Same pattern as rbq, but for std.bqf nodes through reo.
    /// </summary>
    internal static unsafe std.bqf._Node* rcb(std.bqz* a, uint _Count)
    {
        std.bqf._Node* r = reo(_Count, 0);
        return r;
    }
    internal static unsafe void rcc(std.bro* a, std.bqf._Node** _Ptr, std.bqf._Node** _Val)
    {
        req((std.bqf._Node**)_Ptr, (std.bqf._Node**)_Val);
    }
    /// <summary>
    /// Advances the vector iterator through rcm, using an 8-byte stride, and returns the same
    /// pointer.
    /// </summary>
    internal static unsafe std.bpi* rcd(std.bpi* a, int _Off)
    {
        rcm((std.bpj*)a, _Off);
        std.bpi* r = a;
        return r;
    }
    /// <summary>
    /// Sets up a vector iterator at _Ptr. It fails the check when the container is null or when
    /// _Ptr lies outside the container's begin at offset 12 and end at offset 16, both of which are
    /// inclusive.
    /// </summary>
    internal static unsafe std.bpj* rce(std.bpj* a, _List_position* _Ptr, std._Container_base_aux* _Pvector)
    {
        // The base state is set up through rch and rci before the checks, so gil and the store
        // below act on a set-up iterator.
        rch((std.brr*)a);
        if (_Pvector == null || (uint)(*(int*)((int)_Pvector + 12)) > (uint)_Ptr || !((uint)_Ptr <= (uint)(*(int*)((int)_Pvector + 16))))
        {
            _invalid_parameter_noinfo();
        }
        gil((std._Iterator_base_aux*)a, (std._Container_base_aux*)_Pvector);
        *(int*)((int)a + 4) = (int)_Ptr;
        return a;
    }
    /// <summary>
    /// Inequality is the negation of rcn, so it runs the same validity checks.
    /// </summary>
    internal static unsafe bool rcf(std.bpj* a, std.bpj* _Right)
    {
        bool r = !rcn((std.bpj*)a, (std.bpj*)_Right);
        return r;
    }
    internal static unsafe std.brr* rch(std.brr* a)
    {
        rci((std.brs*)a);
        return a;
    }
    internal static unsafe std.brs* rci(std.brs* a)
    {
        gio((std._Iterator_base_aux*)a);
        return (std.brs*)a;
    }
    /// <summary>
    /// Always returns 536870911. This limit matches the 8-byte element buffers that rax allocates
    /// through the allocator it belongs to.
    /// </summary>
    internal static unsafe uint rck(std.brk* a)
    {
        uint maxSize = 536870911;
        uint size;
        if (0 < maxSize)
        {
            size = maxSize;
        }
        else
        {
            size = 1;
        }
        uint result = size;
        return (uint)result;
    }
    /// <summary>
    /// Advances by _Off elements of 8 bytes. The bounds check is the same as in rag, but the stride
    /// is doubled: for example, position 1000 and _Off 3 gives a candidate of 1024.
    /// </summary>
    internal static unsafe std.bpj* rcm(std.bpj* a, int _Off)
    {
        if (!gis((std._Iterator_base_aux*)a))
        {
            _invalid_parameter_noinfo();
        }
        if ((uint)(*(int*)((int)a + 4) + _Off * 8) > (uint)(*(int*)((int)gir((std._Iterator_base_aux*)a) + 16)) || (uint)(*(int*)((int)a + 4) + _Off * 8) < (uint)(*(int*)((int)gir((std._Iterator_base_aux*)a) + 12)))
        {
            _invalid_parameter_noinfo();
        }
        *(int*)((int)a + 4) = *(int*)((int)a + 4) + _Off * 8;
        std.bpj* r = a;
        return r;
    }
    internal static unsafe bool rcn(std.bpj* a, std.bpj* _Right)
    {
        // Both iterators must pass gis and gip before their positions are compared. The positions
        // at offset 4 are compared only after these checks.
        if (!gis((std._Iterator_base_aux*)a) || !gip((std._Iterator_base_aux*)a, (std._Iterator_base_aux*)_Right))
        {
            _invalid_parameter_noinfo();
        }
        bool r = *(int*)((int)a + 4) == *(int*)((int)_Right + 4);
        return r;
    }
    /// <summary>
    /// Reads the native pointer at value and converts it to the managed wrapper through
    /// Mogre.Entity's conversion from Ogre.Entity*.
    /// </summary>
    internal static unsafe Mogre.Entity rcq(Ogre.Entity** value)
    {
        Mogre.Entity r = *value;
        return r;
    }
    /// <summary>
    /// The reverse conversion: it casts the wrapper back to its native pointer through the type's
    /// explicit conversion.
    /// </summary>
    internal static unsafe Ogre.Entity* rcr(Mogre.Entity value)
    {
        Ogre.Entity* r = (Ogre.Entity*)value;
        return r;
    }
    internal static unsafe Mogre.MovableObject rcs(Ogre.MovableObject** value)
    {
        Mogre.MovableObject r = *value;
        return r;
    }
    internal static unsafe Ogre.MovableObject* rct(Mogre.MovableObject value)
    {
        Ogre.MovableObject* r = (Ogre.MovableObject*)value;
        return r;
    }
    /// <summary>
    /// Passes the range to rfc along with the allocator block at offset 8. It returns whatever slot
    /// rfc returns.
    /// </summary>
    internal static unsafe Ogre.SubMesh** rcw(std.oh* a, Ogre.SubMesh** _First, Ogre.SubMesh** _Last, Ogre.SubMesh** _Ptr)
    {
        Ogre.SubMesh** r = rfc((Ogre.SubMesh**)_First, (Ogre.SubMesh**)_Last, (Ogre.SubMesh**)_Ptr, (std.bpn*)((int)a + 8));
        return r;
    }
    internal static unsafe Ogre.SubMesh** rcx(std.oh* a, std.md _First, std.md _Last, Ogre.SubMesh** _Ptr)
    {
        Ogre.SubMesh** r = rfd((std.md)_First, (std.md)_Last, (Ogre.SubMesh**)_Ptr, (std.bpn*)((int)a + 8));
        return r;
    }
    /// <summary>
    /// Always reports true, so the two allocators always compare as equal. The same holds for rdh.
    /// </summary>
    internal static unsafe bool rcy(std.bpn* a, std.bpn* b)
    {
        bool r = true;
        return r;
    }
    /// <summary>
    /// The guard skips the exchange when both arguments name the same slot. Otherwise the two
    /// stored pointers are swapped through temp.
    /// </summary>
    internal static unsafe void rcz(Ogre.SubMesh*** _Left, Ogre.SubMesh*** _Right)
    {
        if (_Left != _Right)
        {
            Ogre.SubMesh** temp = *_Left;
            *_Left = *_Right;
            *_Right = temp;
        }
    }
    /// <summary>
    /// Forwards the range and the allocator at offset 8 to rfq.
    /// </summary>
    internal static unsafe Ogre.IndexData** rdf(std.bop* a, Ogre.IndexData** _First, Ogre.IndexData** _Last, Ogre.IndexData** _Ptr)
    {
        Ogre.IndexData** r = rfq((Ogre.IndexData**)_First, (Ogre.IndexData**)_Last, (Ogre.IndexData**)_Ptr, (std.bpu*)((int)a + 8));
        return r;
    }
    /// <summary>
    /// Takes iterators by value and forwards them with the allocator at offset 8 to rfr.
    /// </summary>
    internal static unsafe Ogre.IndexData** rdg(std.bop* a, std.boq _First, std.boq _Last, Ogre.IndexData** _Ptr)
    {
        Ogre.IndexData** r = rfr((std.boq)_First, (std.boq)_Last, (Ogre.IndexData**)_Ptr, (std.bpu*)((int)a + 8));
        return r;
    }
    internal static unsafe bool rdh(std.bpu* a, std.bpu* b)
    {
        bool r = true;
        return r;
    }
    internal static unsafe void rdi(Ogre.IndexData*** _Left, Ogre.IndexData*** _Right)
    {
        if (_Left != _Right)
        {
            Ogre.IndexData** temp = *_Left;
            *_Left = *_Right;
            *_Right = temp;
        }
    }
    /// <summary>
    /// Takes iterators by value and forwards them with the allocator at offset 8 to rfs.
    /// </summary>
    internal static unsafe Ogre.SubMesh** rdj(std.oh* a, std.aeh _First, std.aeh _Last, Ogre.SubMesh** _Ptr)
    {
        Ogre.SubMesh** r = rfs((std.aeh)_First, (std.aeh)_Last, (Ogre.SubMesh**)_Ptr, (std.bpn*)((int)a + 8));
        return r;
    }
    internal static unsafe std.brk* rdm(std.brk* a, std.bqi* b)
    {
        return (std.brk*)a;
    }
    internal static unsafe void rdp(std.bqf._Node* _Ptr)
    {
    }
    /// <summary>
    /// Takes iterators by value and forwards them with the allocator at offset 8 to rfx.
    /// </summary>
    internal static unsafe Ogre.IndexData** rdq(std.bop* a, std.bor _First, std.bor _Last, Ogre.IndexData** _Ptr)
    {
        Ogre.IndexData** r = rfx((std.bor)_First, (std.bor)_Last, (Ogre.IndexData**)_Ptr, (std.bpu*)((int)a + 8));
        return r;
    }
    internal static unsafe std.ca* rdt(std.ca* a, std.bpn* b)
    {
        return (std.ca*)a;
    }
    /// <summary>
    /// Passes 0 as the flag to rev, so the node's inner block is torn down but the node itself is
    /// not freed.
    /// </summary>
    internal static unsafe void rdu(std.bqp._Node* _Ptr)
    {
        rev((std.bqp._Node*)_Ptr, (uint)0);
    }
    internal static unsafe void rdv(std.bqf._Node** _Ptr)
    {
    }
    internal static unsafe std.ca* rdw(std.ca* a, std.bpu* b)
    {
        return (std.ca*)a;
    }
    internal static unsafe void rdx(std.bqp._Node** _Ptr)
    {
    }
    /// <summary>
    /// Forwards the source range, the destination and the allocator at offset 8 to rgc.
    /// </summary>
    internal static unsafe _List_position* rea(std.bqq* a, _List_position* _First, _List_position* _Last, _List_position* _Ptr)
    {
        _List_position* r = rgc((_List_position*)_First, (_List_position*)_Last, (_List_position*)_Ptr, ((std.brk*)((int)a + 8)));
        return r;
    }
    internal static unsafe std.bro* ree(std.bro* a, std.bqr* b)
    {
        return (std.bro*)a;
    }
    internal static unsafe std.brp* reg(std.brp* a, std.bqi* b)
    {
        return (std.brp*)a;
    }
    internal static unsafe void rei(std.bqp._Node** _Ptr, std.bqp._Node** _Val)
    {
        void* r;
        r = @new(4, _Ptr);
        if (r != null)
        {
            *(int*)r = *(int*)_Val;
        }
    }
    internal static unsafe std.ca* rek(std.ca* a, std.brk* b)
    {
        return (std.ca*)a;
    }
    internal static unsafe std.bqz* ren(std.bqz* a, std.bqr* b)
    {
        return (std.bqz*)a;
    }
    /// <summary>
    /// Same 4-byte write as rei, for std.bqf nodes.
    /// </summary>
    internal static unsafe void req(std.bqf._Node** _Ptr, std.bqf._Node** _Val)
    {
        void* r;
        r = @new(4, _Ptr);
        if (r != null)
        {
            *(int*)r = *(int*)_Val;
        }
    }
    internal static unsafe std.brj* rer(std.brj* a, std.bqi* b)
    {
        return (std.brj*)a;
    }
    internal static unsafe std.ca* ret(std.ca* a, std.bqi* b)
    {
        return (std.ca*)a;
    }
    internal static unsafe std.ca* reu(std.ca* a, std.bqr* b)
    {
        return (std.ca*)a;
    }
    /// <summary>
    /// Always tears down the node's inner block through rew. It frees the node only when bit 0 of b
    /// is set, so b values of 1 or 3 free it and 0 or 2 do not. It returns a either way.
    /// </summary>
    internal static unsafe void* rev(std.bqp._Node* a, uint b)
    {
        rew((std.bqp._Node*)a);
        if ((b & 1) != 0)
        {
            delete(a);
        }
        void* r = (void*)a;
        return r;
    }
    /// <summary>
    /// The inner block begins 8 bytes into the node, and rex passes it to the native zcb.
    /// </summary>
    internal static unsafe void rew(std.bqp._Node* a)
    {
        rex((std.bqo*)((int)a + 8));
    }
    internal static unsafe void rex(std.bqo* a)
    {
        zcb((std.dh*)a);
    }
    /// <summary>
    /// Picks the tagged overload of rey, which simply dereferences _It.
    /// </summary>
    internal static unsafe Ogre.SubMesh** rey(Ogre.SubMesh*** _It)
    {
        Ogre.SubMesh** r;
        std._Unchanged_checked_iterator_base_type_tag tag = default(std._Unchanged_checked_iterator_base_type_tag);
        r = rey((Ogre.SubMesh***)_It, tag);
        return r;
    }
    /// <summary>
    /// Returns the tag pointer a unchanged and ignores both iterators. The same pattern repeats in
    /// rfe, rfg, rfi, rfk, rfn, rfz and rft.
    /// </summary>
    internal static unsafe std.random_access_iterator_tag* rez(std.random_access_iterator_tag* a, Ogre.SubMesh*** b, Ogre.SubMesh*** c)
    {
        std.random_access_iterator_tag* r = (std.random_access_iterator_tag*)a;
        return r;
    }
    /// <summary>
    /// Always yields a default scalar tag. The scalar tag selects the memmove-based copy overloads.
    /// </summary>
    internal static unsafe std._Scalar_ptr_iterator_tag rfa(Ogre.SubMesh*** a, Ogre.SubMesh*** b)
    {
        std._Scalar_ptr_iterator_tag tag = default(std._Scalar_ptr_iterator_tag);
        std._Scalar_ptr_iterator_tag r = tag;
        return r;
    }
    /// <summary>
    /// Copies the pointer range into _Dest and returns the slot just past the copied run.
    /// </summary>
    internal static unsafe Ogre.SubMesh** rfb(Ogre.SubMesh** _First, Ogre.SubMesh** _Last, Ogre.SubMesh** _Dest, std.random_access_iterator_tag __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
    {
        // The byte distance is shifted right by 2 to count 4-byte slots. For example, first at
        // 1000 and last at 1012 gives a count of 3, a copy of 12 bytes and a returned end of _Dest
        // + 12.
        int count = ((int)_Last - (int)_First) >> 2;
        Ogre.SubMesh** result;
        Ogre.SubMesh** end = (Ogre.SubMesh**)((int)_Dest + count * 4);
        // An empty or reversed range skips the native call, but the end pointer is still derived
        // from count.
        if (count > 0)
        {
            memmove_s((void*)_Dest, (uint)(count * 4), (void*)_First, (uint)(count * 4));
        }
        result = end;
        return result;
    }
    internal static unsafe std.bidirectional_iterator_tag* rfe(std.bidirectional_iterator_tag* a, std.mm.iterator* b)
    {
        std.bidirectional_iterator_tag* r = (std.bidirectional_iterator_tag*)a;
        return r;
    }
    internal static unsafe std.bidirectional_iterator_tag* rfg(std.bidirectional_iterator_tag* a, std.mm.const_iterator* b)
    {
        std.bidirectional_iterator_tag* r = (std.bidirectional_iterator_tag*)a;
        return r;
    }
    internal static unsafe std.bidirectional_iterator_tag* rfi(std.bidirectional_iterator_tag* a, std.mk.iterator* b)
    {
        std.bidirectional_iterator_tag* r = (std.bidirectional_iterator_tag*)a;
        return r;
    }
    internal static unsafe std.bidirectional_iterator_tag* rfk(std.bidirectional_iterator_tag* a, std.mk.const_iterator* b)
    {
        std.bidirectional_iterator_tag* r = (std.bidirectional_iterator_tag*)a;
        return r;
    }
    internal static unsafe Ogre.IndexData** rfm(Ogre.IndexData*** _It)
    {
        Ogre.IndexData** r;
        std._Unchanged_checked_iterator_base_type_tag tag = default(std._Unchanged_checked_iterator_base_type_tag);
        r = rfm((Ogre.IndexData***)_It, tag);
        return r;
    }
    internal static unsafe std.random_access_iterator_tag* rfn(std.random_access_iterator_tag* a, Ogre.IndexData*** b, Ogre.IndexData*** c)
    {
        std.random_access_iterator_tag* r = (std.random_access_iterator_tag*)a;
        return r;
    }
    internal static unsafe std._Scalar_ptr_iterator_tag rfo(Ogre.IndexData*** a, Ogre.IndexData*** b)
    {
        std._Scalar_ptr_iterator_tag tag = default(std._Scalar_ptr_iterator_tag);
        std._Scalar_ptr_iterator_tag r = tag;
        return r;
    }
    /// <summary>
    /// Same slot count and memmove_s copy as rfb, for IndexData pointers.
    /// </summary>
    internal static unsafe Ogre.IndexData** rfp(Ogre.IndexData** _First, Ogre.IndexData** _Last, Ogre.IndexData** _Dest, std.random_access_iterator_tag __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
    {
        int count = ((int)_Last - (int)_First) >> 2;
        Ogre.IndexData** result;
        Ogre.IndexData** end = (Ogre.IndexData**)((int)_Dest + count * 4);
        if (count > 0)
        {
            memmove_s((void*)_Dest, (uint)(count * 4), (void*)_First, (uint)(count * 4));
        }
        result = end;
        return result;
    }
    internal static unsafe void rdk(Ogre.SubMesh** _First, Ogre.SubMesh** _Last, std.bpn* _Al, std._Scalar_ptr_iterator_tag __unnamed003)
    {
    }
    internal static unsafe std.bidirectional_iterator_tag* rft(std.bidirectional_iterator_tag* a, std.bov.boy* b)
    {
        std.bidirectional_iterator_tag* r = (std.bidirectional_iterator_tag*)a;
        return r;
    }
    /// <summary>
    /// Uses the tag for differing iterator types to reach rgz, which reads the raw position at
    /// offset 4 through rhk.
    /// </summary>
    internal static unsafe _List_position* rfv(std.bpi* _It)
    {
        _List_position* r;
        std._Different_checked_iterator_base_type_tag tag = default(std._Different_checked_iterator_base_type_tag);
        r = rgz((std.bpi*)_It, tag);
        return r;
    }
    internal static unsafe void rdr(Ogre.IndexData** _First, Ogre.IndexData** _Last, std.bpu* _Al, std._Scalar_ptr_iterator_tag __unnamed003)
    {
    }
    internal static unsafe _List_position* rfy(_List_position** _It)
    {
        _List_position* r;
        std._Unchanged_checked_iterator_base_type_tag tag = default(std._Unchanged_checked_iterator_base_type_tag);
        r = rfy((_List_position**)_It, tag);
        return r;
    }
    internal static unsafe std.random_access_iterator_tag* rfz(std.random_access_iterator_tag* a, _List_position** b, _List_position** c)
    {
        std.random_access_iterator_tag* r = (std.random_access_iterator_tag*)a;
        return r;
    }
    /// <summary>
    /// Unlike rfa, this returns the non-scalar tag, which leads to the element-by-element loop in
    /// rdz.
    /// </summary>
    internal static unsafe std._Nonscalar_ptr_iterator_tag rga(_List_position** a, _List_position** b)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        std._Nonscalar_ptr_iterator_tag r = tag;
        return r;
    }
    /// <summary>
    /// Visits each 8-byte element from _First up to _Last and hands it to rgj. The loop needs _Last
    /// to be reachable in 8-byte steps, or it never reaches equality.
    /// </summary>
    internal static unsafe void rdz(_List_position* _First, _List_position* _Last, std.brk* _Al, std._Nonscalar_ptr_iterator_tag __unnamed003)
    {
        for (; _First != _Last; _First = (_List_position*)((int)_First + 8))
        {
            rgj((std.brk*)_Al, (_List_position*)_First);
        }
    }
    internal static unsafe std._Undefined_move_tag rge(_List_position** a)
    {
        std._Undefined_move_tag tag = default(std._Undefined_move_tag);
        std._Undefined_move_tag r = tag;
        return r;
    }
    /// <summary>
    /// Forwards the destination slot and the source value to rhg. The allocator is not read.
    /// </summary>
    internal static unsafe void rgi(std.brk* a, _List_position* _Ptr, _List_position* _Val)
    {
        rhg(_Ptr, _Val);
    }
    /// <summary>
    /// Passes the element to rhh, whose body is empty.
    /// </summary>
    internal static unsafe void rgj(std.brk* a, _List_position* _Ptr)
    {
        rhh(_Ptr);
    }
    internal static unsafe void rgl(std.bqi* a, std.bqo* _Ptr, std.bqo* _Val)
    {
        rhi((std.bqo*)_Ptr, (std.bqo*)_Val);
    }
    /// <summary>
    /// The allocator sits at offset 16 of the list. Its limit, 134217727, comes from rgn.
    /// </summary>
    internal static unsafe uint rgm(std.bov* a)
    {
        uint r = rgn(((std.bqi*)((int)a + 16)));
        return (uint)r;
    }
    /// <summary>
    /// maxSize is positive, so the result is always 134217727.
    /// </summary>
    internal static unsafe uint rgn(std.bqi* a)
    {
        uint maxSize = 134217727;
        uint size;
        if (0 < maxSize)
        {
            size = maxSize;
        }
        else
        {
            size = 1;
        }
        uint result = size;
        return (uint)result;
    }
    /// <summary>
    /// Tagged overload: returns the stored pointer with no check.
    /// </summary>
    internal static unsafe Ogre.SubMesh** rey(Ogre.SubMesh*** _It, std._Unchanged_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.SubMesh** r = *_It;
        return r;
    }
    /// <summary>
    /// Like rfb, but count is held as uint and the end is derived from count * 4.
    /// </summary>
    internal static unsafe Ogre.SubMesh** rgo(Ogre.SubMesh** _First, Ogre.SubMesh** _Last, Ogre.SubMesh** _Dest, std.bpn* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
    {
        uint count = (uint)(((int)_Last - (int)_First) >> 2);
        Ogre.SubMesh** result;
        Ogre.SubMesh** end = (Ogre.SubMesh**)((int)_Dest + (int)(count * 4));
        if (count > 0)
        {
            memmove_s((void*)_Dest, (uint)(count * 4), (void*)_First, (uint)(count * 4));
        }
        result = end;
        return result;
    }
    /// <summary>
    /// Goes through rhl to rhr, which reads the raw pointer at offset 4 of the iterator.
    /// </summary>
    internal static unsafe Ogre.SubMesh** rgp(std.md* _It)
    {
        Ogre.SubMesh** r;
        std._Different_checked_iterator_base_type_tag tag = default(std._Different_checked_iterator_base_type_tag);
        r = rhl((std.md*)_It, tag);
        return r;
    }
    internal static unsafe std._Undefined_move_tag rgq(Ogre.SubMesh*** a)
    {
        std._Undefined_move_tag tag = default(std._Undefined_move_tag);
        std._Undefined_move_tag r = tag;
        return r;
    }
    /// <summary>
    /// Drops both tags and forwards to the four-argument rfc.
    /// </summary>
    internal static unsafe Ogre.SubMesh** rgr(Ogre.SubMesh** _First, Ogre.SubMesh** _Last, Ogre.SubMesh** _Dest, std.bpn* _Al, std._Undefined_move_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
    {
        Ogre.SubMesh** r = rfc((Ogre.SubMesh**)_First, (Ogre.SubMesh**)_Last, (Ogre.SubMesh**)_Dest, (std.bpn*)_Al);
        return r;
    }
    internal static unsafe Ogre.IndexData** rfm(Ogre.IndexData*** _It, std._Unchanged_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.IndexData** r = *_It;
        return r;
    }
    /// <summary>
    /// Same uint count and copy as rgo, for IndexData pointers.
    /// </summary>
    internal static unsafe Ogre.IndexData** rgs(Ogre.IndexData** _First, Ogre.IndexData** _Last, Ogre.IndexData** _Dest, std.bpu* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
    {
        uint count = (uint)(((int)_Last - (int)_First) >> 2);
        Ogre.IndexData** result;
        Ogre.IndexData** end = (Ogre.IndexData**)((int)_Dest + (int)(count * 4));
        if (count > 0)
        {
            memmove_s((void*)_Dest, (uint)(count * 4), (void*)_First, (uint)(count * 4));
        }
        result = end;
        return result;
    }
    /// <summary>
    /// Goes through rhm to rhu, which reads the raw pointer at offset 4.
    /// </summary>
    internal static unsafe Ogre.IndexData** rgt(std.boq* _It)
    {
        Ogre.IndexData** r;
        std._Different_checked_iterator_base_type_tag tag = default(std._Different_checked_iterator_base_type_tag);
        r = rhm((std.boq*)_It, tag);
        return r;
    }
    internal static unsafe std._Undefined_move_tag rgu(Ogre.IndexData*** a)
    {
        std._Undefined_move_tag tag = default(std._Undefined_move_tag);
        std._Undefined_move_tag r = tag;
        return r;
    }
    /// <summary>
    /// Drops both tags and forwards to the four-argument rfq.
    /// </summary>
    internal static unsafe Ogre.IndexData** rgv(Ogre.IndexData** _First, Ogre.IndexData** _Last, Ogre.IndexData** _Dest, std.bpu* _Al, std._Undefined_move_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
    {
        Ogre.IndexData** r = rfq((Ogre.IndexData**)_First, (Ogre.IndexData**)_Last, (Ogre.IndexData**)_Dest, (std.bpu*)_Al);
        return r;
    }
    /// <summary>
    /// Goes through rhn to rht, which reads the raw pointer at offset 4 without the bounds checks
    /// that rag performs.
    /// </summary>
    internal static unsafe Ogre.SubMesh** rgw(std.aeh* _It)
    {
        Ogre.SubMesh** r;
        std._Different_checked_iterator_base_type_tag tag = default(std._Different_checked_iterator_base_type_tag);
        r = rhn((std.aeh*)_It, tag);
        return r;
    }
    internal static unsafe std._Scalar_ptr_iterator_tag rgx(std.aeh* a, Ogre.SubMesh*** b)
    {
        std._Scalar_ptr_iterator_tag tag = default(std._Scalar_ptr_iterator_tag);
        std._Scalar_ptr_iterator_tag r = tag;
        return r;
    }
    /// <summary>
    /// Same copy as rgo. The allocator argument is not read.
    /// </summary>
    internal static unsafe Ogre.SubMesh** rgy(Ogre.SubMesh** _First, Ogre.SubMesh** _Last, Ogre.SubMesh** _Dest, std.bpn* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
    {
        uint count = (uint)(((int)_Last - (int)_First) >> 2);
        Ogre.SubMesh** result;
        Ogre.SubMesh** end = (Ogre.SubMesh**)((int)_Dest + (int)(count * 4));
        if (count > 0)
        {
            memmove_s((void*)_Dest, (uint)(count * 4), (void*)_First, (uint)(count * 4));
        }
        result = end;
        return result;
    }
    internal static unsafe _List_position* rgz(std.bpi* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        _List_position* r = rhk((std.bpi*)_It);
        return r;
    }
    /// <summary>
    /// Goes through rho to rhv, which reads the raw pointer at offset 4.
    /// </summary>
    internal static unsafe Ogre.IndexData** rha(std.bor* _It)
    {
        Ogre.IndexData** r;
        std._Different_checked_iterator_base_type_tag tag = default(std._Different_checked_iterator_base_type_tag);
        r = rho((std.bor*)_It, tag);
        return r;
    }
    internal static unsafe std._Scalar_ptr_iterator_tag rhb(std.bor* a, Ogre.IndexData*** b)
    {
        std._Scalar_ptr_iterator_tag tag = default(std._Scalar_ptr_iterator_tag);
        std._Scalar_ptr_iterator_tag r = tag;
        return r;
    }
    /// <summary>
    /// Same copy as rgs. It returns _Dest advanced by count slots.
    /// </summary>
    internal static unsafe Ogre.IndexData** rhc(Ogre.IndexData** _First, Ogre.IndexData** _Last, Ogre.IndexData** _Dest, std.bpu* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
    {
        uint count = (uint)(((int)_Last - (int)_First) >> 2);
        Ogre.IndexData** result;
        Ogre.IndexData** end = (Ogre.IndexData**)((int)_Dest + (int)(count * 4));
        if (count > 0)
        {
            memmove_s((void*)_Dest, (uint)(count * 4), (void*)_First, (uint)(count * 4));
        }
        result = end;
        return result;
    }
    internal static unsafe _List_position* rfy(_List_position** _It, std._Unchanged_checked_iterator_base_type_tag __unnamed001)
    {
        _List_position* r = *_It;
        return r;
    }
    /// <summary>
    /// Drops both tags and forwards to rhp with the allocator.
    /// </summary>
    internal static unsafe _List_position* rhe(_List_position* _First, _List_position* _Last, _List_position* _Dest, std.brk* _Al, std._Undefined_move_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
    {
        _List_position* r = rhp((_List_position*)_First, (_List_position*)_Last, (_List_position*)_Dest, (std.brk*)_Al);
        return r;
    }
    internal static unsafe void rhh(_List_position* _Ptr)
    {
    }
    /// <summary>
    /// Reads the position stored at offset 4 by rce.
    /// </summary>
    internal static unsafe _List_position* rhk(std.bpi* a)
    {
        _List_position* r = (_List_position*)*(int*)((int)a + 4);
        return r;
    }
    internal static unsafe Ogre.SubMesh** rhl(std.md* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.SubMesh** r = rhr((std.md*)_It);
        return r;
    }
    internal static unsafe Ogre.IndexData** rhm(std.boq* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.IndexData** r = rhu((std.boq*)_It);
        return r;
    }
    internal static unsafe Ogre.SubMesh** rhn(std.aeh* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.SubMesh** r = rht((std.aeh*)_It);
        return r;
    }
    internal static unsafe Ogre.IndexData** rho(std.bor* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
    {
        Ogre.IndexData** r = rhv((std.bor*)_It);
        return r;
    }
    internal static unsafe Ogre.SubMesh** rhr(std.md* a)
    {
        Ogre.SubMesh** r = (Ogre.SubMesh**)*(int*)((int)a + 4);
        return r;
    }
    internal static unsafe Ogre.SubMesh** rht(std.aeh* a)
    {
        Ogre.SubMesh** r = (Ogre.SubMesh**)*(int*)((int)a + 4);
        return r;
    }
    internal static unsafe Ogre.IndexData** rhu(std.boq* a)
    {
        Ogre.IndexData** r = (Ogre.IndexData**)*(int*)((int)a + 4);
        return r;
    }
    internal static unsafe Ogre.IndexData** rhv(std.bor* a)
    {
        Ogre.IndexData** r = (Ogre.IndexData**)*(int*)((int)a + 4);
        return r;
    }
    /// <summary>
    /// Wraps the native object in a new managed Mogre.ExternalTextureSource and hands both to gwd.
    /// </summary>
    internal static unsafe void rhx(CLRObject* pClrObj) {
        gwd(pClrObj, (object)new Mogre.ExternalTextureSource(pClrObj));
    }
    /// <summary>
    /// Same as rhx, but it builds a Mogre.FileSystemArchive wrapper.
    /// </summary>
    internal static unsafe void rhy(CLRObject* pClrObj) {
        gwd(pClrObj, (object)new Mogre.FileSystemArchive(pClrObj));
    }
}
