/*
 * Helpers for native standard-library containers that hold StaticGeometry and ParameterDef data,
 * plus conversions to their managed Mogre wrappers. They assume 4-byte pointers: every address is
 * read as a 32-bit int at fixed offsets, such as 4 for an iterator's position and 24 for a tree's
 * head node. Checked iterator methods test the iterator with gis (and gip for two iterators) and
 * report bad input through the imported _invalid_parameter_noinfo before touching memory. Tree
 * searches walk from the root down to a node flagged as the end, and fill and copy helpers move
 * 4-byte slots. A GCHandle stored in a native slot links a StringInterface to its native side; ygq
 * allocates it, ygs and ygt read it, and ygr frees it.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    /// <summary>
    /// Native invalid-parameter report that the checked iterator helpers below call when an
    /// iterator fails validation.
    /// </summary>
    [DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[SuppressUnmanagedCodeSecurity]
    public static extern void _invalid_parameter_noinfo();
    /// <summary>
    /// Bounds-checked native memory move, used by yfk and yfm; source and destination may overlap.
    /// </summary>
    [DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[SuppressUnmanagedCodeSecurity]
    public static extern unsafe int memmove_s(void* destination, uint destinationSize, void* source, uint count);

    /// <summary>
    /// Reinterprets the iterator as the type xzx takes and returns the element address that xzx
    /// checks and yields.
    /// </summary>
    internal static unsafe Ogre.StaticGeometry.SubMeshLodGeometryLink* xzw(std.cra* self)
    {
        Ogre.StaticGeometry.SubMeshLodGeometryLink* result = xzx((std.crq*)self);
        return result;
    }
    
    /// <summary>
    /// Dereferences a vector-style checked iterator whose current element address sits at offset 4
    /// of the iterator.
    /// </summary>
    internal static unsafe Ogre.StaticGeometry.SubMeshLodGeometryLink* xzx(std.crq* self)
    {
        if (!gis((std._Iterator_base_aux*)self))
        {
            _invalid_parameter_noinfo();
        }
        
        // Reports an invalid parameter when the element address, compared as unsigned, is at or
        // beyond the value at offset 16 of the object gir returns for this iterator.
        if ((uint)((*(int*)((nint)self + 4))) >= (uint)((*(int*)((nint)gir((std._Iterator_base_aux*)self) + 16)))) 
        {
            _invalid_parameter_noinfo();
        }
        
        // The result is the stored address itself, so it points straight into the container's
        // storage.
        Ogre.StaticGeometry.SubMeshLodGeometryLink* result = (Ogre.StaticGeometry.SubMeshLodGeometryLink*)(*(int*)((nint)self + 4));
        return result;
    }
    
    /// <summary>
    /// Forwards to yby, which validates the tree iterator before returning its value pointer.
    /// </summary>
    internal static unsafe std.cuq* xzy(std.crc.iterator* self)
    {
        std.cuq* result = yby(self);
        return result;
    }
    
    internal static unsafe std.cuq* xzz(std.crc.const_iterator* self)
    {
        std.cuq* result = ybz(self);
        return result;
    }
    
    /// <summary>
    /// Reinterprets the iterator for yab, which returns the address of the QueuedGeometry pointer
    /// slot it refers to.
    /// </summary>
    internal static unsafe Ogre.StaticGeometry.QueuedGeometry** yaa(std.cre* self)
    {
        Ogre.StaticGeometry.QueuedGeometry** result = yab((std.crr*)self);
        return result;
    }
    
    /// <summary>
    /// Same check-then-return sequence as xzx, but for a container of QueuedGeometry pointers.
    /// </summary>
    internal static unsafe Ogre.StaticGeometry.QueuedGeometry** yab(std.crr* self)
    {
        if (!gis((std._Iterator_base_aux*)self))
        {
            _invalid_parameter_noinfo();
        }
        
        // Compared as unsigned, so an address at or above the value at offset 16 of gir's result
        // is rejected.
        if ((uint)((*(int*)((nint)self + 4))) >= (uint)((*(int*)((nint)gir((std._Iterator_base_aux*)self) + 16)))) 
        {
            _invalid_parameter_noinfo();
        }
        
        Ogre.StaticGeometry.QueuedGeometry** result = (Ogre.StaticGeometry.QueuedGeometry**)(*(int*)((nint)self + 4));
        return result;
    }
    
    /// <summary>
    /// Forwards through ycd to yce, so the pointer returned has passed the end-of-tree check.
    /// </summary>
    internal static unsafe std.cur* yac(std.crg.iterator* self)
    {
        std.cur* result = ycd(self);
        return result;
    }
    
    /// <summary>
    /// Goes straight to yce, which performs the validation.
    /// </summary>
    internal static unsafe std.cur* yad(std.crg.const_iterator* self)
    {
        std.cur* result = yce(self);
        return result;
    }

    /// <summary>
    /// Passes xbk two const iterators laid side by side, one at offset 0 of self and one at offset
    /// 8, and returns its yes/no answer as a one-byte bool.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool yaf(Ogre.crt* self)
    {
        bool result = xbk((std.crg.const_iterator*)self, (std.crg.const_iterator*)((nint)self + 8));
        return result;
    }
    
    /// <summary>
    /// Dereferences the iterator at offset 0 through yac and returns the first 32-bit field of the
    /// pair it points to.
    /// </summary>
    internal static unsafe uint yah(Ogre.crt* self)
    {
        uint result = (uint)((*(int*)yac((std.crg.iterator*)self)));
        return result;
    }

    /// <summary>
    /// Fills a two-field pair: the first 32-bit value comes from _Val1 and the second from _Val2,
    /// at offsets 0 and 4.
    /// </summary>
    internal static unsafe std.cwf* yaj(std.cwf* self, Ogre.SubMesh** _Val1, std.cqz** _Val2)
    {
        *(int*)(self) = *(int*)_Val1;
        *(int*)((nint)self + 4) = *(int*)_Val2;
        return self;
    }
    
    /// <summary>
    /// Same two-field pair construction as yaj, taking a uint key and a Region pointer.
    /// </summary>
    internal static unsafe std.cwg* yak(std.cwg* self, uint* _Val1, Ogre.StaticGeometry.Region** _Val2)
    {
        *(int*)(self) = *(int*)_Val1;
        *(int*)((nint)self + 4) = *(int*)_Val2;
        return self;
    }
    
    /// <summary>
    /// Passes _Count copies of *_Val to yed along with the allocator at offset 8, then returns the
    /// address just past the last slot written.
    /// </summary>
    internal static unsafe Ogre.StaticGeometry.QueuedGeometry** yan(std.crd* self, Ogre.StaticGeometry.QueuedGeometry** _Ptr, uint _Count, Ogre.StaticGeometry.QueuedGeometry** _Val)
    {
        yed(_Ptr, _Count, _Val, (std.crw*)((nint)self + 8));
        // Each slot is 4 bytes, so _Count 3 starting at 0x1000 returns 0x100C.
        Ogre.StaticGeometry.QueuedGeometry** result = (Ogre.StaticGeometry.QueuedGeometry**)((nint)_Ptr + (((int)_Count) * 4));
        return result;
    }
    
    /// <summary>
    /// Fetches the node's value through xcq and retypes it through yau, giving the address of its
    /// key.
    /// </summary>
    internal static unsafe std.dh* yap(std.cta._Node* _Pnode)
    {
        std.dh* result = yau(xcq(_Pnode));
        return result;
    }
    
    /// <summary>
    /// Lets ycl fill the caller's range object for the key and returns that same object; the
    /// overload at 130 differs only in the range type.
    /// </summary>
    internal static unsafe std.cwh* yaq(std.cri* self, std.cwh* range, std.dh* _Keyval)
    {
        ycl(self, range, _Keyval);
        std.cwh* result = range;
        return result;
    }
    
    internal static unsafe std.cwi* yaq(std.cri* self, std.cwi* range, std.dh* _Keyval)
    {
        ycl(self, range, _Keyval);
        std.cwi* result = range;
        return result;
    }
    
    /// <summary>
    /// Returns the first node whose key the comparator gkm does not place before _Keyval, or the
    /// head node at offset 24 when no key qualifies.
    /// </summary>
    internal static unsafe std.cta._Node* yas(std.cri* self, std.dh* _Keyval)
    {
        std.cta._Node* node = (std.cta._Node*)(*(int*)wyd(self));
        std.cta._Node* bound = (std.cta._Node*)(*(int*)((nint)self + 24));
        // The descent starts at the node read through wyd and ends when the flag read through wxq
        // is nonzero.
        while ((*wxq(node)) == 0)
        {
            // When the node's key comes before _Keyval, the match lies on the wxt side; otherwise
            // the node is a candidate, is remembered in bound, and the search goes on through wxr.
            if (gkm((std.ax*)((nint)self + 8), yap(node), _Keyval))
            {
                node = (std.cta._Node*)(*(int*)wxt(node));
            }
            else 
            {
                bound = node;
                node = (std.cta._Node*)(*(int*)wxr(node));
            }
        }
        
        // For keys 10, 20, 30 under a less-than comparison, searching for 20 returns the node
        // holding 20, and searching for 35 returns the head.
        std.cta._Node* result = bound;
        return result;
    }
    
    /// <summary>
    /// Returns the first node whose key _Keyval comes before under gkm, or the head at offset 24
    /// when none does.
    /// </summary>
    internal static unsafe std.cta._Node* yat(std.cri* self, std.dh* _Keyval)
    {
        std.cta._Node* node = (std.cta._Node*)(*(int*)wyd(self));
        std.cta._Node* bound = (std.cta._Node*)(*(int*)((nint)self + 24));
        while ((*wxq(node)) == 0)
        {
            // Arguments are swapped compared with yas, so equal keys are passed over: for keys 10,
            // 20, 30, searching for 20 returns the node holding 30.
            if (gkm((std.ax*)((nint)self + 8), _Keyval, yap(node)))
            {
                bound = node;
                node = (std.cta._Node*)(*(int*)wxr(node));
            }
            else 
            {
                node = (std.cta._Node*)(*(int*)wxt(node));
            }
        }
        
        std.cta._Node* result = bound;
        return result;
    }
    
    /// <summary>
    /// A plain retyping of the value pointer; the key is taken to start at the value's first byte.
    /// </summary>
    internal static unsafe std.dh* yau(std.cup* _Val)
    {
        std.dh* result = (std.dh*)_Val;
        return result;
    }
    
    /// <summary>
    /// Passes _Count copies to yeh with the allocator at offset 8 and returns _Ptr advanced by
    /// _Count 4-byte slots.
    /// </summary>
    internal static unsafe Ogre.StaticGeometry.LODBucket** yax(std.crl* self, Ogre.StaticGeometry.LODBucket** _Ptr, uint _Count, Ogre.StaticGeometry.LODBucket** _Val)
    {
        yeh(_Ptr, _Count, _Val, (std.csb*)((nint)self + 8));
        Ogre.StaticGeometry.LODBucket** result = (Ogre.StaticGeometry.LODBucket**)((nint)_Ptr + (((int)_Count) * 4));
        return result;
    }
    
    /// <summary>
    /// Returns the address of the node's key: xct gives the value, and ybe retypes it as a SubMesh
    /// pointer slot.
    /// </summary>
    internal static unsafe Ogre.SubMesh** yaz(std.ctb._Node* _Pnode)
    {
        Ogre.SubMesh** result = ybe(xct(_Pnode));
        return result;
    }
    
    /// <summary>
    /// Lets ycn fill the caller's range for the SubMesh key and returns the same range object.
    /// </summary>
    internal static unsafe std.cwj* yba(std.crc* self, std.cwj* range, Ogre.SubMesh** _Keyval)
    {
        ycn(self, range, _Keyval);
        std.cwj* result = range;
        return result;
    }
    
    internal static unsafe std.cwk* yba(std.crc* self, std.cwk* range, Ogre.SubMesh** _Keyval)
    {
        ycn(self, range, _Keyval);
        std.cwk* result = range;
        return result;
    }
    
    /// <summary>
    /// Search for the first node whose SubMesh key is not below _Keyval by ybf, starting from the
    /// node read through wzj; returns the head at offset 24 if none.
    /// </summary>
    internal static unsafe std.ctb._Node* ybc(std.crc* self, Ogre.SubMesh** _Keyval)
    {
        std.ctb._Node* node = (std.ctb._Node*)(*(int*)wzj(self));
        std.ctb._Node* bound = (std.ctb._Node*)(*(int*)((nint)self + 24));
        while ((*wyw(node)) == 0)
        {
            // With ybf, a node whose key address is 0x3000 and a search key of 0x5000 give true,
            // so the walk moves to the wyz side.
            if (ybf((std.cru*)((nint)self + 8), yaz(node), _Keyval))
            {
                node = (std.ctb._Node*)(*(int*)wyz(node));
            }
            else 
            {
                bound = node;
                node = (std.ctb._Node*)(*(int*)wyx(node));
            }
        }
        
        std.ctb._Node* result = bound;
        return result;
    }
    
    /// <summary>
    /// Search for the first node whose key is strictly above _Keyval by ybf; keys equal to _Keyval
    /// are passed over.
    /// </summary>
    internal static unsafe std.ctb._Node* ybd(std.crc* self, Ogre.SubMesh** _Keyval)
    {
        std.ctb._Node* node = (std.ctb._Node*)(*(int*)wzj(self));
        std.ctb._Node* bound = (std.ctb._Node*)(*(int*)((nint)self + 24));
        while ((*wyw(node)) == 0)
        {
            if (ybf((std.cru*)((nint)self + 8), _Keyval, yaz(node)))
            {
                bound = node;
                node = (std.ctb._Node*)(*(int*)wyx(node));
            }
            else 
            {
                node = (std.ctb._Node*)(*(int*)wyz(node));
            }
        }
        
        std.ctb._Node* result = bound;
        return result;
    }
    
    /// <summary>
    /// Retypes the pair pointer so that its first field, the SubMesh pointer, is read as the key.
    /// </summary>
    internal static unsafe Ogre.SubMesh** ybe(std.cuq* _Val)
    {
        Ogre.SubMesh** result = (Ogre.SubMesh**)_Val;
        return result;
    }
    
    /// <summary>
    /// Orders SubMesh keys by the unsigned value of the pointers they hold, so no SubMesh data is
    /// touched.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ybf(std.cru* self, Ogre.SubMesh** _Left, Ogre.SubMesh** _Right)
    {
        // For stored pointers 0x2000 and 0x3000 the result is true; for equal pointers it is
        // false.
        bool result = (((uint)((*(int*)_Left))) < ((uint)((*(int*)_Right))));
        return result;
    }
    
    /// <summary>
    /// Returns the address of the node's uint key: xcw gives the pair, and ybl retypes it.
    /// </summary>
    internal static unsafe uint* ybg(std.ctc._Node* _Pnode)
    {
        uint* result = ybl(xcw(_Pnode));
        return result;
    }
    
    /// <summary>
    /// Lets ycp fill the caller's range for a uint key; both overloads return the same range object
    /// they were given.
    /// </summary>
    internal static unsafe std.cwl* ybh(std.crg* self, std.cwl* range, uint* _Keyval)
    {
        ycp(self, range, _Keyval);
        std.cwl* result = range;
        return result;
    }
    
    internal static unsafe std.cwm* ybh(std.crg* self, std.cwm* range, uint* _Keyval)
    {
        ycp(self, range, _Keyval);
        std.cwm* result = range;
        return result;
    }
    
    /// <summary>
    /// Search for the first node whose uint key sfe does not place before _Keyval, starting at the
    /// node read through xae and defaulting to the head at offset 24.
    /// </summary>
    internal static unsafe std.ctc._Node* ybj(std.crg* self, uint* _Keyval)
    {
        std.ctc._Node* node = (std.ctc._Node*)(*(int*)xae(self));
        std.ctc._Node* bound = (std.ctc._Node*)(*(int*)((nint)self + 24));
        while ((*wzr(node)) == 0)
        {
            if (sfe((std.mv*)((nint)self + 8), ybg(node), _Keyval))
            {
                node = (std.ctc._Node*)(*(int*)wzu(node));
            }
            else 
            {
                bound = node;
                node = (std.ctc._Node*)(*(int*)wzs(node));
            }
        }
        
        std.ctc._Node* result = bound;
        return result;
    }
    
    /// <summary>
    /// Search for the first node whose key sfe places after _Keyval; ties move the walk to the wzu
    /// side without updating bound.
    /// </summary>
    internal static unsafe std.ctc._Node* ybk(std.crg* self, uint* _Keyval)
    {
        std.ctc._Node* node = (std.ctc._Node*)(*(int*)xae(self));
        std.ctc._Node* bound = (std.ctc._Node*)(*(int*)((nint)self + 24));
        while ((*wzr(node)) == 0)
        {
            if (sfe((std.mv*)((nint)self + 8), _Keyval, ybg(node)))
            {
                bound = node;
                node = (std.ctc._Node*)(*(int*)wzs(node));
            }
            else 
            {
                node = (std.ctc._Node*)(*(int*)wzu(node));
            }
        }
        
        std.ctc._Node* result = bound;
        return result;
    }
    
    /// <summary>
    /// Plain retyping so that the pair's first field is read as the uint key.
    /// </summary>
    internal static unsafe uint* ybl(std.cur* _Val)
    {
        uint* result = (uint*)_Val;
        return result;
    }
    
    /// <summary>
    /// Passes _Count copies to yel with the allocator at offset 8; these elements are 8 bytes wide,
    /// unlike the 4-byte pointer slots elsewhere.
    /// </summary>
    internal static unsafe Ogre.StaticGeometry.SubMeshLodGeometryLink* ybo(std.cqz* self, Ogre.StaticGeometry.SubMeshLodGeometryLink* _Ptr, uint _Count, Ogre.StaticGeometry.SubMeshLodGeometryLink* _Val)
    {
        yel(_Ptr, _Count, _Val, (std.csh*)((nint)self + 8));
        // _Count 3 starting at 0x1000 returns 0x1018.
        Ogre.StaticGeometry.SubMeshLodGeometryLink* result = (Ogre.StaticGeometry.SubMeshLodGeometryLink*)((nint)_Ptr + (((int)_Count) * 8));
        return result;
    }

    /// <summary>
    /// Forwards to ybr, which performs the iterator checks.
    /// </summary>
    internal static unsafe std.cup* ybq(std.cri.iterator* self)
    {
        std.cup* result = ybr((std.cri.const_iterator*)self);
        return result;
    }
    
    /// <summary>
    /// Dereferences a tree iterator: the node address is at offset 4 of the iterator.
    /// </summary>
    internal static unsafe std.cup* ybr(std.cri.const_iterator* self)
    {
        if (!gis((std._Iterator_base_aux*)self))
        {
            _invalid_parameter_noinfo();
        }
        
        // Dereferencing the head node, the end position read at offset 24 of the container, is
        // reported as an invalid parameter.
        if ((*(int*)((nint)self + 4)) == (*(int*)((nint)gir((std._Iterator_base_aux*)self) + 24))) 
        {
            _invalid_parameter_noinfo();
        }
        
        std.cup* result = xcq((std.cta._Node*)(*(int*)((nint)self + 4)));
        return result;
    }
    
    /// <summary>
    /// Distance between two iterators over 4-byte elements; both must pass gis and gip, or an
    /// invalid parameter is reported.
    /// </summary>
    internal static unsafe int ybu(std.crn* self, std.crn* _Right)
    {
        if (!gis((std._Iterator_base_aux*)self) || !gip((std._Iterator_base_aux*)self, (std._Iterator_base_aux*)_Right))
        {
            _invalid_parameter_noinfo();
        }
        
        // Byte difference divided by 4 by an arithmetic shift, so 0x100C minus 0x1000 gives 3, and
        // the reverse gives -3.
        int result = ((*(int*)((nint)self + 4)) - (*(int*)((nint)_Right + 4))) >> 2;
        return result;
    }
    
    /// <summary>
    /// Distance between iterators over 8-byte elements, checked the same way as ybu.
    /// </summary>
    internal static unsafe int ybx(std.crq* self, std.crq* _Right)
    {
        if (!gis((std._Iterator_base_aux*)self) || !gip((std._Iterator_base_aux*)self, (std._Iterator_base_aux*)_Right))
        {
            _invalid_parameter_noinfo();
        }
        
        // Shift by 3 divides by 8: a 24-byte difference gives 3.
        int result = ((*(int*)((nint)self + 4)) - (*(int*)((nint)_Right + 4))) >> 3;
        return result;
    }

    /// <summary>
    /// Forwards to ybz, where validation and the head-node check take place.
    /// </summary>
    internal static unsafe std.cuq* yby(std.crc.iterator* self)
    {
        std.cuq* result = ybz((std.crc.const_iterator*)self);
        return result;
    }
    
    /// <summary>
    /// Same check as ybr for the SubMesh tree: the head node at offset 24 may not be dereferenced.
    /// </summary>
    internal static unsafe std.cuq* ybz(std.crc.const_iterator* self)
    {
        if (!gis((std._Iterator_base_aux*)self))
        {
            _invalid_parameter_noinfo();
        }
        
        if ((*(int*)((nint)self + 4)) == (*(int*)((nint)gir((std._Iterator_base_aux*)self) + 24))) 
        {
            _invalid_parameter_noinfo();
        }
        
        std.cuq* result = xct((std.ctb._Node*)(*(int*)((nint)self + 4)));
        return result;
    }
    
    /// <summary>
    /// Distance over 4-byte QueuedGeometry pointer slots, with the same validation as ybu.
    /// </summary>
    internal static unsafe int ycc(std.crr* self, std.crr* _Right)
    {
        if (!gis((std._Iterator_base_aux*)self) || !gip((std._Iterator_base_aux*)self, (std._Iterator_base_aux*)_Right))
        {
            _invalid_parameter_noinfo();
        }
        
        int result = ((*(int*)((nint)self + 4)) - (*(int*)((nint)_Right + 4))) >> 2;
        return result;
    }
    
    /// <summary>
    /// Forwards to yce for the checked dereference.
    /// </summary>
    internal static unsafe std.cur* ycd(std.crg.iterator* self)
    {
        std.cur* result = yce((std.crg.const_iterator*)self);
        return result;
    }
    
    /// <summary>
    /// Same end check as ybr, for the tree keyed by uint; on success xcw supplies the node's pair.
    /// </summary>
    internal static unsafe std.cur* yce(std.crg.const_iterator* self)
    {
        if (!gis((std._Iterator_base_aux*)self))
        {
            _invalid_parameter_noinfo();
        }
        
        if ((*(int*)((nint)self + 4)) == (*(int*)((nint)gir((std._Iterator_base_aux*)self) + 24))) 
        {
            _invalid_parameter_noinfo();
        }
        
        std.cur* result = xcw((std.ctc._Node*)(*(int*)((nint)self + 4)));
        return result;
    }
    
    /// <summary>
    /// Builds a pair in place from a SubMesh pointer and a list pointer, then returns the pair.
    /// </summary>
    internal static unsafe std.cuq* ycg(std.cuq* self, Ogre.SubMesh** _Val1, std.cqz** _Val2)
    {
        *(int*)(self) = *(int*)_Val1;
        *(int*)((nint)self + 4) = *(int*)_Val2;
        return self;
    }
    
    /// <summary>
    /// Builds a pair in place from a uint key and a Region pointer.
    /// </summary>
    internal static unsafe std.cur* yci(std.cur* self, uint* _Val1, Ogre.StaticGeometry.Region** _Val2)
    {
        *(int*)(self) = *(int*)_Val1;
        *(int*)((nint)self + 4) = *(int*)_Val2;
        return self;
    }

    /// <summary>
    /// Returns the largest count reported by the allocator at offset 20; yck, ycm and yco follow
    /// the same pattern for three containers.
    /// </summary>
    internal static unsafe uint yck(std.cri* self)
    {
        uint result = ycw((std.ctj*)((nint)self + 20));
        return result;
    }
    
    internal static unsafe uint ycm(std.crc* self)
    {
        uint result = ycx((std.ctt*)((nint)self + 20));
        return result;
    }
    
    internal static unsafe uint yco(std.crg* self)
    {
        uint result = ycy((std.cuc*)((nint)self + 20));
        return result;
    }

    /// <summary>
    /// Moves the iterator backwards by giving xba the negated offset; the five methods after it do
    /// the same for other iterator types.
    /// </summary>
    internal static unsafe std.crm* ycq(std.crm* self, int _Off)
    {
        std.crm* result = xba(self, -_Off);
        return result;
    }
    
    internal static unsafe std.crn* ycr(std.crn* self, int _Off)
    {
        std.crn* result = xcj(self, -_Off);
        return result;
    }
    
    internal static unsafe std.cra* ycs(std.cra* self, int _Off)
    {
        std.cra* result = xbc(self, -_Off);
        return result;
    }
    
    internal static unsafe std.crq* yct(std.crq* self, int _Off)
    {
        std.crq* result = xck(self, -_Off);
        return result;
    }
    
    internal static unsafe std.cre* ycu(std.cre* self, int _Off)
    {
        std.cre* result = xbi(self, -_Off);
        return result;
    }
    
    internal static unsafe std.crr* ycv(std.crr* self, int _Off)
    {
        std.crr* result = xcl(self, -_Off);
        return result;
    }

    /// <summary>
    /// Returns a fixed element-count limit; the constant is positive, so the first branch is taken
    /// and the result is the constant itself.
    /// </summary>
    internal static unsafe uint ycw(std.ctj* self)
    {
        uint count = 134217727;
        uint clamped;
        if (0 < count)
        {
            clamped = count;
        }
        else 
        {
            clamped = 1;
        }
        
        uint result = clamped;
        return result;
    }
    
    /// <summary>
    /// Same pattern as ycw with a larger fixed limit; ycy repeats it for another allocator.
    /// </summary>
    internal static unsafe uint ycx(std.ctt* self)
    {
        uint count = 536870911;
        uint clamped;
        if (0 < count)
        {
            clamped = count;
        }
        else 
        {
            clamped = 1;
        }
        
        uint result = clamped;
        return result;
    }
    
    internal static unsafe uint ycy(std.cuc* self)
    {
        uint count = 536870911;
        uint clamped;
        if (0 < count)
        {
            clamped = count;
        }
        else 
        {
            clamped = 1;
        }
        
        uint result = clamped;
        return result;
    }

    /// <summary>
    /// Reads the native pointer from the slot and converts it to its managed wrapper through the
    /// wrapper's explicit conversion.
    /// </summary>
    internal static unsafe Mogre.StaticGeometry.MaterialBucket ydf(Ogre.StaticGeometry.MaterialBucket** value)
    {
        Mogre.StaticGeometry.MaterialBucket result = (Mogre.StaticGeometry.MaterialBucket)(*value);
        return result;
    }
    
    /// <summary>
    /// Converts the managed wrapper back to the native pointer through its explicit conversion.
    /// </summary>
    internal static unsafe Ogre.StaticGeometry.MaterialBucket* ydg(Mogre.StaticGeometry.MaterialBucket value)
    {
        Ogre.StaticGeometry.MaterialBucket* result = (Ogre.StaticGeometry.MaterialBucket*)value;
        return result;
    }
    
    internal static unsafe Mogre.StaticGeometry.LODBucket ydi(Ogre.StaticGeometry.LODBucket** value)
    {
        Mogre.StaticGeometry.LODBucket result = (Mogre.StaticGeometry.LODBucket)(*value);
        return result;
    }
    
    internal static unsafe Ogre.StaticGeometry.LODBucket* ydj(Mogre.StaticGeometry.LODBucket value)
    {
        Ogre.StaticGeometry.LODBucket* result = (Ogre.StaticGeometry.LODBucket*)value;
        return result;
    }
    
    /// <summary>
    /// Wraps a native link pointer; unlike ydf, the argument is the pointer itself, not a slot that
    /// holds it.
    /// </summary>
    internal static unsafe Mogre.StaticGeometry.SubMeshLodGeometryLink_NativePtr ydk(Ogre.StaticGeometry.SubMeshLodGeometryLink* value)
    {
        Mogre.StaticGeometry.SubMeshLodGeometryLink_NativePtr result = (Mogre.StaticGeometry.SubMeshLodGeometryLink_NativePtr)value;
        return result;
    }
    
    /// <summary>
    /// Reads the list pointer from the slot and wraps it as a managed list.
    /// </summary>
    internal static unsafe Mogre.StaticGeometry.SubMeshLodGeometryLinkList ydm(std.cqz** value)
    {
        Mogre.StaticGeometry.SubMeshLodGeometryLinkList result = (Mogre.StaticGeometry.SubMeshLodGeometryLinkList)(*value);
        return result;
    }
    
    internal static unsafe std.cqz* ydn(Mogre.StaticGeometry.SubMeshLodGeometryLinkList value)
    {
        std.cqz* result = (std.cqz*)value;
        return result;
    }

    /// <summary>
    /// Copies both 32-bit fields of the pair _Right into self and returns self.
    /// </summary>
    internal static unsafe std.cuq* ydo(std.cuq* self, std.cwf* _Right)
    {
        *(int*)(self) = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        return self;
    }

    /// <summary>
    /// Reads the QueuedGeometry pointer from the slot and wraps it.
    /// </summary>
    internal static unsafe Mogre.StaticGeometry.QueuedGeometry_NativePtr ydp(Ogre.StaticGeometry.QueuedGeometry** value)
    {
        Mogre.StaticGeometry.QueuedGeometry_NativePtr result = (Mogre.StaticGeometry.QueuedGeometry_NativePtr)(*value);
        return result;
    }
    
    internal static unsafe Ogre.StaticGeometry.QueuedGeometry* ydq(Mogre.StaticGeometry.QueuedGeometry_NativePtr value)
    {
        Ogre.StaticGeometry.QueuedGeometry* result = (Ogre.StaticGeometry.QueuedGeometry*)value;
        return result;
    }
    
    /// <summary>
    /// Reads the Region pointer from the slot and converts it to the managed Region; yds converts
    /// the other way.
    /// </summary>
    internal static unsafe Mogre.StaticGeometry.Region ydr(Ogre.StaticGeometry.Region** value)
    {
        Mogre.StaticGeometry.Region result = (Mogre.StaticGeometry.Region)(*value);
        return result;
    }
    
    internal static unsafe Ogre.StaticGeometry.Region* yds(Mogre.StaticGeometry.Region value)
    {
        Ogre.StaticGeometry.Region* result = (Ogre.StaticGeometry.Region*)value;
        return result;
    }

    /// <summary>
    /// Copies a key and Region pair field by field, as ydo does for the SubMesh pair.
    /// </summary>
    internal static unsafe std.cur* ydt(std.cur* self, std.cwg* _Right)
    {
        *(int*)(self) = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        return self;
    }

    /// <summary>
    /// Hands the range and destination to yey together with the allocator at offset 8 and returns
    /// yey's result; yee and yei do the same for their element types.
    /// </summary>
    internal static unsafe Ogre.StaticGeometry.QueuedGeometry** yea(std.crd* self, Ogre.StaticGeometry.QueuedGeometry** _First, Ogre.StaticGeometry.QueuedGeometry** _Last, Ogre.StaticGeometry.QueuedGeometry** _Ptr)
    {
        Ogre.StaticGeometry.QueuedGeometry** result = yey(_First, _Last, _Ptr, (std.crw*)((nint)self + 8));
        return result;
    }
    
    internal static unsafe Ogre.StaticGeometry.LODBucket** yee(std.crl* self, Ogre.StaticGeometry.LODBucket** _First, Ogre.StaticGeometry.LODBucket** _Last, Ogre.StaticGeometry.LODBucket** _Ptr)
    {
        Ogre.StaticGeometry.LODBucket** result = yfc(_First, _Last, _Ptr, (std.csb*)((nint)self + 8));
        return result;
    }
    
    internal static unsafe Ogre.StaticGeometry.SubMeshLodGeometryLink* yei(std.cqz* self, Ogre.StaticGeometry.SubMeshLodGeometryLink* _First, Ogre.StaticGeometry.SubMeshLodGeometryLink* _Last, Ogre.StaticGeometry.SubMeshLodGeometryLink* _Ptr)
    {
        Ogre.StaticGeometry.SubMeshLodGeometryLink* result = yfg(_First, _Last, _Ptr, (std.csh*)((nint)self + 8));
        return result;
    }
    
    /// <summary>
    /// Returns the tag it was given and ignores the iterator, so the caller chooses a code path by
    /// type; the five methods after it are identical apart from the iterator type.
    /// </summary>
    internal static unsafe std.bidirectional_iterator_tag* yem(std.bidirectional_iterator_tag* tag, std.cri.iterator* iterator)
    {
        std.bidirectional_iterator_tag* result = tag;
        return result;
    }
    
    internal static unsafe std.bidirectional_iterator_tag* yeo(std.bidirectional_iterator_tag* tag, std.cri.const_iterator* iterator)
    {
        std.bidirectional_iterator_tag* result = tag;
        return result;
    }
    
    internal static unsafe std.bidirectional_iterator_tag* yeq(std.bidirectional_iterator_tag* tag, std.crc.iterator* iterator)
    {
        std.bidirectional_iterator_tag* result = tag;
        return result;
    }
    
    internal static unsafe std.bidirectional_iterator_tag* yes(std.bidirectional_iterator_tag* tag, std.crc.const_iterator* iterator)
    {
        std.bidirectional_iterator_tag* result = tag;
        return result;
    }
    
    internal static unsafe std.bidirectional_iterator_tag* yeu(std.bidirectional_iterator_tag* tag, std.crg.iterator* iterator)
    {
        std.bidirectional_iterator_tag* result = tag;
        return result;
    }
    
    internal static unsafe std.bidirectional_iterator_tag* yew(std.bidirectional_iterator_tag* tag, std.crg.const_iterator* iterator)
    {
        std.bidirectional_iterator_tag* result = tag;
        return result;
    }

    /// <summary>
    /// Writes *_Val into each 4-byte slot from _First up to, but not including, _Last.
    /// </summary>
    internal static unsafe void yez(Ogre.StaticGeometry.QueuedGeometry** _First, Ogre.StaticGeometry.QueuedGeometry** _Last, Ogre.StaticGeometry.QueuedGeometry** _Val)
    {
        // An empty range, where _First equals _Last, writes nothing; _Last must lie a whole number
        // of slots past _First, or the loop does not stop at it.
        while (_First != _Last)
        {
            *(int*)_First = *(int*)_Val;
            _First = (Ogre.StaticGeometry.QueuedGeometry**)((nint)_First + 4);
        }
    }
    
    /// <summary>
    /// Forwards to yfl, dropping the allocator and the two tag arguments, which only select this
    /// overload.
    /// </summary>
    internal static unsafe void yfb(Ogre.StaticGeometry.QueuedGeometry** _First, uint _Count, Ogre.StaticGeometry.QueuedGeometry** _Val, std.crw* allocator, std._Scalar_ptr_iterator_tag iteratorCategory, std._Range_checked_iterator_tag rangeChecked)
    {
        yfl(_First, _Count, _Val);
    }
    
    /// <summary>
    /// Same range fill as yez, for LODBucket pointer slots.
    /// </summary>
    internal static unsafe void yfd(Ogre.StaticGeometry.LODBucket** _First, Ogre.StaticGeometry.LODBucket** _Last, Ogre.StaticGeometry.LODBucket** _Val)
    {
        while (_First != _Last)
        {
            *(int*)_First = *(int*)_Val;
            _First = (Ogre.StaticGeometry.LODBucket**)((nint)_First + 4);
        }
    }
    
    /// <summary>
    /// Forwards to yfn without using the allocator or the tags.
    /// </summary>
    internal static unsafe void yff(Ogre.StaticGeometry.LODBucket** _First, uint _Count, Ogre.StaticGeometry.LODBucket** _Val, std.csb* allocator, std._Scalar_ptr_iterator_tag iteratorCategory, std._Range_checked_iterator_tag rangeChecked)
    {
        yfn(_First, _Count, _Val);
    }
    
    /// <summary>
    /// Copies [_First, _Last) so that it ends just before _Dest, and returns where the copied block
    /// begins.
    /// </summary>
    internal static unsafe Ogre.StaticGeometry.QueuedGeometry** yfk(Ogre.StaticGeometry.QueuedGeometry** _First, Ogre.StaticGeometry.QueuedGeometry** _Last, Ogre.StaticGeometry.QueuedGeometry** _Dest, std.random_access_iterator_tag iteratorTag, std._Scalar_ptr_iterator_tag iteratorCategory, std._Range_checked_iterator_tag rangeChecked)
    {
        // Element count from the unsigned byte distance divided by 4.
        int count = ((int)((((uint)(_Last)) - (uint)(_First))) >> 2);
        // For _First 0x1000, _Last 0x100C and _Dest 0x2000, count is 3 and the copy starts at
        // 0x1FF4.
        Ogre.StaticGeometry.QueuedGeometry** destinationStart = (Ogre.StaticGeometry.QueuedGeometry**)((nint)_Dest - (count * 4));
        // An empty range skips the native call; memmove_s still copies correctly when the source
        // and destination blocks overlap.
        if (0 < count)
        {
            memmove_s(destinationStart, (uint)((count * 4)), _First, (uint)((count * 4)));
        }
        
        Ogre.StaticGeometry.QueuedGeometry** result = destinationStart;
        return result;
    }
    
    /// <summary>
    /// Same backward-placed copy as yfk, for LODBucket pointer slots.
    /// </summary>
    internal static unsafe Ogre.StaticGeometry.LODBucket** yfm(Ogre.StaticGeometry.LODBucket** _First, Ogre.StaticGeometry.LODBucket** _Last, Ogre.StaticGeometry.LODBucket** _Dest, std.random_access_iterator_tag iteratorTag, std._Scalar_ptr_iterator_tag iteratorCategory, std._Range_checked_iterator_tag rangeChecked)
    {
        int count = ((int)((((uint)(_Last)) - (uint)(_First))) >> 2);
        Ogre.StaticGeometry.LODBucket** destinationStart = (Ogre.StaticGeometry.LODBucket**)((nint)_Dest - (count * 4));
        if (0 < count)
        {
            memmove_s(destinationStart, (uint)((count * 4)), _First, (uint)((count * 4)));
        }
        
        Ogre.StaticGeometry.LODBucket** result = destinationStart;
        return result;
    }

    /// <summary>
    /// Returns the tag unchanged; yfr does the same, and plain pointer iterators are tagged as
    /// random access.
    /// </summary>
    internal static unsafe std.random_access_iterator_tag* yfp(std.random_access_iterator_tag* tag, Ogre.StaticGeometry.QueuedGeometry*** iterator)
    {
        std.random_access_iterator_tag* result = tag;
        return result;
    }

    internal static unsafe std.random_access_iterator_tag* yfr(std.random_access_iterator_tag* tag, Ogre.StaticGeometry.LODBucket*** iterator)
    {
        std.random_access_iterator_tag* result = tag;
        return result;
    }
    
    /// <summary>
    /// Writes *_Val into _Count consecutive 4-byte slots; _Count 0 writes nothing.
    /// </summary>
    internal static unsafe void yfq(Ogre.StaticGeometry.QueuedGeometry** _First, uint _Count, Ogre.StaticGeometry.QueuedGeometry** _Val, std._Range_checked_iterator_tag rangeChecked)
    {
        while (0 < _Count)
        {
            *(int*)_First = *(int*)_Val;
            _Count = _Count - 1;
            _First = (Ogre.StaticGeometry.QueuedGeometry**)((nint)_First + 4);
        }
    }
    
    /// <summary>
    /// Count-based fill, as in yfq, for LODBucket pointer slots.
    /// </summary>
    internal static unsafe void yfs(Ogre.StaticGeometry.LODBucket** _First, uint _Count, Ogre.StaticGeometry.LODBucket** _Val, std._Range_checked_iterator_tag rangeChecked)
    {
        while (0 < _Count)
        {
            *(int*)_First = *(int*)_Val;
            _Count = _Count - 1;
            _First = (Ogre.StaticGeometry.LODBucket**)((nint)_First + 4);
        }
    }

    /// <summary>
    /// The proxy sits 36 bytes into an enclosing object, and a GCHandle slot sits 48 bytes into
    /// that object, which is 12 bytes past the proxy.
    /// </summary>
    internal static unsafe void yfu(Mogre.StringInterface_Proxy* proxy)
    {
        nint objectAddress;
        // A zero enclosing address gives a null object address; otherwise the result is the
        // proxy's own address.
        if ((nint)proxy - 36 != 0)
        {
            objectAddress = (nint)proxy - 36 + 36;
        }
        else
        {
            objectAddress = 0;
        }
        
        // Resolves the managed StringInterface from the handle slot with ygs and passes it to gwd
        // together with the object address.
        gwd((CLRObject*)objectAddress, ygs((ny*)((nint)proxy - 36 + 48)));
    }
    
    /// <summary>
    /// Forwards the count and value to ygu unchanged.
    /// </summary>
    internal static unsafe void ygg(std.jz* self, uint _Count, Ogre.ParameterDef* _Val)
    {
        ygu(self, _Count, _Val);
    }
    
    /// <summary>
    /// Forwards the position, count and value to yiq unchanged.
    /// </summary>
    internal static unsafe void ygh(std.jz* self, std.av _Where, uint _Count, Ogre.ParameterDef* _Val)
    {
        yiq(self, _Where, _Count, _Val);
    }
    
    /// <summary>
    /// Builds a const iterator from the node yhr finds for _Keyval, bound to this container through
    /// hac.
    /// </summary>
    internal static unsafe std.kc.const_iterator* ygm(std.kc* self, std.kc.const_iterator* iterator, std.dh* _Keyval)
    {
        hac(iterator, yhr(self, _Keyval), self);
        std.kc.const_iterator* result = iterator;
        return result;
    }
    
    /// <summary>
    /// Builds an iterator from the upper-bound node ygx finds; the const overload at 819 does the
    /// same through hac.
    /// </summary>
    internal static unsafe std.kc.iterator* ygn(std.kc* self, std.kc.iterator* iterator, std.dh* _Keyval)
    {
        haa(iterator, ygx(self, _Keyval), self);
        std.kc.iterator* result = iterator;
        return result;
    }
    
    internal static unsafe std.kc.const_iterator* ygn(std.kc* self, std.kc.const_iterator* iterator, std.dh* _Keyval)
    {
        hac(iterator, ygx(self, _Keyval), self);
        std.kc.const_iterator* result = iterator;
        return result;
    }
    
    /// <summary>
    /// Forwards the dereference to yib.
    /// </summary>
    internal static unsafe std.agc* ygo(std.kc.const_iterator* self)
    {
        std.agc* result = yib(self);
        return result;
    }
    
    /// <summary>
    /// Treats the iterator as the type yie takes and returns the ParameterDef address it yields.
    /// </summary>
    internal static unsafe Ogre.ParameterDef* ygp(std.ka* self)
    {
        Ogre.ParameterDef* result = yie((std.av*)self);
        return result;
    }
    
    /// <summary>
    /// Allocates a normal GCHandle for target, which keeps it reachable until ygr frees it, and
    /// stores the handle as 32 bits in the native slot.
    /// </summary>
    internal static unsafe ny* ygq(ny* handle, Mogre.StringInterface target)
    {
        IntPtr pointer = (IntPtr)GCHandle.Alloc(target);
        *(int*)(handle) = (int)pointer.ToPointer();
        return handle;
    }
    
    /// <summary>
    /// Frees the handle held in the slot and zeroes the slot, so it must run once for each ygq
    /// call.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void ygr(ny* handle)
    {
        IntPtr pointer = new IntPtr((*(int*)handle));
        GCHandle gcHandle = (GCHandle)pointer;
        // After Free the slot is set to zero; calling ygr again then converts a zero pointer to a
        // GCHandle, which throws InvalidOperationException.
        gcHandle.Free();
        *(int*)(handle) = 0;
    }
    
    /// <summary>
    /// Returns the StringInterface that ygq stored; the slot must still hold a live handle, since a
    /// zeroed slot makes the conversion throw.
    /// </summary>
    internal static unsafe Mogre.StringInterface ygs(ny* handle)
    {
        Mogre.StringInterface result;
        IntPtr pointer = new IntPtr((*(int*)handle));
        GCHandle gcHandle = (GCHandle)pointer;
        result = (Mogre.StringInterface)gcHandle.Target;
        return result;
    }
    
    /// <summary>
    /// Same lookup as ygs, returning the StringInterface held by the handle in the slot.
    /// </summary>
    internal static unsafe Mogre.StringInterface ygt(ny* handle)
    {
        Mogre.StringInterface result;
        IntPtr pointer = new IntPtr((*(int*)handle));
        GCHandle gcHandle = (GCHandle)pointer;
        result = (Mogre.StringInterface)gcHandle.Target;
        return result;
    }

    /// <summary>
    /// Lets yhb fill the caller's range for the key and returns that object; the overload at 879
    /// differs only in the range type.
    /// </summary>
    internal static unsafe std.cwo* ygw(std.kc* self, std.cwo* range, std.dh* _Keyval)
    {
        yhb(self, range, _Keyval);
        std.cwo* result = range;
        return result;
    }
    
    internal static unsafe std.cwp* ygw(std.kc* self, std.cwp* range, std.dh* _Keyval)
    {
        yhb(self, range, _Keyval);
        std.cwp* result = range;
        return result;
    }
    
    /// <summary>
    /// Upper-bound search in this tree: the first node whose key the comparator gkm places after
    /// _Keyval, starting at the node kjx gives and defaulting to the head at offset 24.
    /// </summary>
    internal static unsafe std.vh._Node* ygx(std.kc* self, std.dh* _Keyval)
    {
        std.vh._Node* node = (std.vh._Node*)(*(int*)kjx(self));
        std.vh._Node* bound = (std.vh._Node*)(*(int*)((nint)self + 24));
        while ((*kkr(node)) == 0)
        {
            // A key equal to _Keyval does not update bound, so for keys 10, 20, 30 a search for 20
            // returns the node holding 30.
            if (gkm((std.ax*)((nint)self + 8), _Keyval, yht(node)))
            {
                bound = node;
                node = (std.vh._Node*)(*(int*)kkq(node));
            }
            else 
            {
                node = (std.vh._Node*)(*(int*)kkn(node));
            }
        }
        
        std.vh._Node* result = bound;
        return result;
    }

    /// <summary>
    /// Moves backwards by giving klj the negated offset; yhd does the same with klk.
    /// </summary>
    internal static unsafe std.av* yhc(std.av* self, int _Off)
    {
        std.av* result = klj(self, -_Off);
        return result;
    }
    
    /// <summary>
    /// Same negated-offset step as yhc, for its own iterator type.
    /// </summary>
    internal static unsafe std.ka* yhd(std.ka* self, int _Off)
    {
        std.ka* result = klk(self, -_Off);
        return result;
    }

    /// <summary>
    /// Wraps a native ParameterDef pointer through the wrapper's explicit conversion.
    /// </summary>
    internal static unsafe Mogre.ParameterDef_NativePtr yhg(Ogre.ParameterDef* value)
    {
        Mogre.ParameterDef_NativePtr result = (Mogre.ParameterDef_NativePtr)value;
        return result;
    }

    /// <summary>
    /// Wraps a native ParamDictionary pointer the same way.
    /// </summary>
    internal static unsafe Mogre.ParamDictionary_NativePtr yhi(Ogre.ParamDictionary* value)
    {
        Mogre.ParamDictionary_NativePtr result = (Mogre.ParamDictionary_NativePtr)value;
        return result;
    }

    /// <summary>
    /// Returns the tag unchanged for tag dispatch; yho does the same for the const iterator.
    /// </summary>
    internal static unsafe std.bidirectional_iterator_tag* yhm(std.bidirectional_iterator_tag* tag, std.kc.iterator* iterator)
    {
        std.bidirectional_iterator_tag* result = tag;
        return result;
    }
    
    internal static unsafe std.bidirectional_iterator_tag* yho(std.bidirectional_iterator_tag* tag, std.kc.const_iterator* iterator)
    {
        std.bidirectional_iterator_tag* result = tag;
        return result;
    }
}
