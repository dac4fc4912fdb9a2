/*
 * Copies element ranges and pulls raw pointers out of iterator-style structures, for several Ogre
 * element types and for plain scalars. Empty tag values pick the overload: ranges copied with a
 * scalar tag are moved as one block of bytes, while ranges with a nonscalar tag are walked one
 * element at a time at a fixed stride. The unwrap helpers in the middle of the file end in readers
 * that load the pointer stored 4 bytes into the object they are given. A few helpers construct,
 * assign or destroy single elements in storage the caller supplies. No state is shared: every
 * method is static and works only on memory it is handed.
 */
using Ogre;

namespace std
{
    internal unsafe partial class Module1
    {
        /// <summary>
        /// Forwards the range and the allocator-like argument to jxe and returns its result. The
        /// two tag arguments are never read; only their types matter, since they steer callers to
        /// this overload.
        /// </summary>
        internal static unsafe Ogre.GpuProgramParameters.AutoConstantEntry* kax(Ogre.GpuProgramParameters.AutoConstantEntry* _First, Ogre.GpuProgramParameters.AutoConstantEntry* _Last, Ogre.GpuProgramParameters.AutoConstantEntry* _Dest, std.qz* _Al, std._Undefined_move_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
        {
            Ogre.GpuProgramParameters.AutoConstantEntry* result = jxe(_First, _Last, _Dest, _Al);
            return result;
        }

        /// <summary>
        /// The iterator here is already a bare pointer, so unwrapping is just loading the value
        /// stored at _It. No offset is added and the tag argument is ignored.
        /// </summary>
        internal static unsafe Ogre.Light** jxg(Ogre.Light*** _It, std._Unchanged_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.Light** result = *((Ogre.Light***)(_It));
            return result;
        }

        /// <summary>
        /// Block copy for 4-byte elements. The result is computed from the count before anything is
        /// copied, so the end address is returned even for an empty range. The allocator-like
        /// argument and both tags are unused.
        /// </summary>
        internal static unsafe Ogre.Light** kay(Ogre.Light** _First, Ogre.Light** _Last, Ogre.Light** _Dest, std.rg* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
        {
            // Byte distance shifted right by 2 gives the element count. For example, _First =
            // 0x1000 and _Last = 0x100C give 12 bytes, so count is 3.
            uint count = ((uint)((((int)(_Last)) - ((int)(_First))) >> 2));
            // One past the last written element: with count 3 this is _Dest + 12.
            Ogre.Light** result = ((Ogre.Light**)((((int)(_Dest)) + ((int)(count * 4)))));
            // An empty range (count 0) skips the copy, and the result equals _Dest.
            if ((count > 0))
            {
                // The same byte count is passed as both destination capacity and copy length. The
                // caller must therefore guarantee room for count elements at _Dest.
                memmove_s(((void*)(_Dest)), (count * 4), ((void*)(_First)), (count * 4));
            }
            return result;
        }

        /// <summary>
        /// Reads the Light** stored 4 bytes into the object at _It, through ked and kfi. The tag
        /// passed along only selects that path.
        /// </summary>
        internal static unsafe Ogre.Light** kaz(std.jv* _It)
        {
            Ogre.Light** result = ked(_It, new std._Different_checked_iterator_base_type_tag());
            return result;
        }

        /// <summary>
        /// The argument is never read. The result is an empty value whose type is what kbb's
        /// matching parameter expects.
        /// </summary>
        internal static unsafe std._Undefined_move_tag kba(Ogre.Light*** _Op)
        {
            std._Undefined_move_tag result = new std._Undefined_move_tag();
            return result;
        }

        /// <summary>
        /// Thin forwarder to jxk with the same range, destination and allocator-like argument. The
        /// tags are ignored.
        /// </summary>
        internal static unsafe Ogre.Light** kbb(Ogre.Light** _First, Ogre.Light** _Last, Ogre.Light** _Dest, std.rg* _Al, std._Undefined_move_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
        {
            Ogre.Light** result = jxk(_First, _Last, _Dest, _Al);
            return result;
        }

        /// <summary>
        /// Unwrapping a bare pointer: returns the value stored at _It as is.
        /// </summary>
        internal static unsafe Ogre.HardwareBuffer.Usage* jxm(Ogre.HardwareBuffer.Usage** _It, std._Unchanged_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.HardwareBuffer.Usage* result = *((Ogre.HardwareBuffer.Usage**)(_It));
            return result;
        }

        /// <summary>
        /// Element-by-element copy used with the nonscalar tag. Each step copies 4 bytes through an
        /// int view and then advances both pointers by 4. The loop ends only when _First equals
        /// _Last exactly, so the range must be a whole number of 4-byte steps.
        /// </summary>
        internal static unsafe Ogre.HardwareBuffer.Usage* kbc(Ogre.HardwareBuffer.Usage* _First, Ogre.HardwareBuffer.Usage* _Last, Ogre.HardwareBuffer.Usage* _Dest, std.forward_iterator_tag __unnamed003, std._Nonscalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
        {
            while ((((int)(_First)) != ((int)(_Last))))
            {
                *((int*)(_Dest)) = *((int*)(_First));
                _Dest = ((Ogre.HardwareBuffer.Usage*)((((int)(_Dest)) + 4)));
                _First = ((Ogre.HardwareBuffer.Usage*)((((int)(_First)) + 4)));
            }
            // Returns the end of the written range. For two elements that is _Dest + 8; for an
            // empty range it is _Dest.
            Ogre.HardwareBuffer.Usage* result = _Dest;
            return result;
        }

        /// <summary>
        /// Reads the Usage pointer held 4 bytes into the object at _It, via kee and kfq.
        /// </summary>
        internal static unsafe Ogre.HardwareBuffer.Usage* kbe(std.lo* _It)
        {
            Ogre.HardwareBuffer.Usage* result = kee(_It, new std._Different_checked_iterator_base_type_tag());
            return result;
        }

        /// <summary>
        /// Returns a fresh empty tag and ignores its argument. The tag's type matches the parameter
        /// kbg takes.
        /// </summary>
        internal static unsafe std._Undefined_move_tag kbf(Ogre.HardwareBuffer.Usage** _Op)
        {
            std._Undefined_move_tag result = new std._Undefined_move_tag();
            return result;
        }

        /// <summary>
        /// Forwards to jxq unchanged; the tag parameters only choose this overload.
        /// </summary>
        internal static unsafe Ogre.HardwareBuffer.Usage* kbg(Ogre.HardwareBuffer.Usage* _First, Ogre.HardwareBuffer.Usage* _Last, Ogre.HardwareBuffer.Usage* _Dest, std.sa* _Al, std._Undefined_move_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
        {
            Ogre.HardwareBuffer.Usage* result = jxq(_First, _Last, _Dest, _Al);
            return result;
        }

        /// <summary>
        /// Loads the stored Bone** from _It without adjusting it.
        /// </summary>
        internal static unsafe Ogre.Bone** jxs(Ogre.Bone*** _It, std._Unchanged_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.Bone** result = *((Ogre.Bone***)(_It));
            return result;
        }

        /// <summary>
        /// Same block copy as kay for 4-byte Bone* slots. count = byte distance / 4, and the result
        /// is _Dest + count*4. The copy is skipped when count is 0.
        /// </summary>
        internal static unsafe Ogre.Bone** kbh(Ogre.Bone** _First, Ogre.Bone** _Last, Ogre.Bone** _Dest, std.sg* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
        {
            // For example, a 20-byte distance gives count 5 and a result of _Dest + 20.
            uint count = ((uint)((((int)(_Last)) - ((int)(_First))) >> 2));
            Ogre.Bone** result = ((Ogre.Bone**)((((int)(_Dest)) + ((int)(count * 4)))));
            if ((count > 0))
            {
                memmove_s(((void*)(_Dest)), (count * 4), ((void*)(_First)), (count * 4));
            }
            return result;
        }

        /// <summary>
        /// Reads the pointer 4 bytes into the object at _It, through kef and kfs.
        /// </summary>
        internal static unsafe Ogre.Bone** kbi(std.lr* _It)
        {
            Ogre.Bone** result = kef(_It, new std._Different_checked_iterator_base_type_tag());
            return result;
        }

        /// <summary>
        /// Argument unused; returns an empty tag value matching kbk's parameter type.
        /// </summary>
        internal static unsafe std._Undefined_move_tag kbj(Ogre.Bone*** _Op)
        {
            std._Undefined_move_tag result = new std._Undefined_move_tag();
            return result;
        }

        /// <summary>
        /// Forwarder to jxw with the same arguments minus the tags.
        /// </summary>
        internal static unsafe Ogre.Bone** kbk(Ogre.Bone** _First, Ogre.Bone** _Last, Ogre.Bone** _Dest, std.sg* _Al, std._Undefined_move_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
        {
            Ogre.Bone** result = jxw(_First, _Last, _Dest, _Al);
            return result;
        }

        /// <summary>
        /// Direct load of the pointer stored at _It.
        /// </summary>
        internal static unsafe Ogre.LinkedSkeletonAnimationSource* jxy(Ogre.LinkedSkeletonAnimationSource** _It, std._Unchanged_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.LinkedSkeletonAnimationSource* result = *((Ogre.LinkedSkeletonAnimationSource**)(_It));
            return result;
        }

        /// <summary>
        /// Element-wise copy for 48-byte elements. Each element is assigned with kdm rather than
        /// copied as raw bytes, so the parts at offsets 0, 28 and 44 go through their own copy
        /// steps.
        /// </summary>
        internal static unsafe Ogre.LinkedSkeletonAnimationSource* kbl(Ogre.LinkedSkeletonAnimationSource* _First, Ogre.LinkedSkeletonAnimationSource* _Last, Ogre.LinkedSkeletonAnimationSource* _Dest, std.forward_iterator_tag __unnamed003, std._Nonscalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
        {
            while ((((int)(_First)) != ((int)(_Last))))
            {
                // kdm copies the element at _First into the already existing element at _Dest. The
                // destination slots must therefore hold valid elements beforehand.
                kdm(_Dest, _First);
                // The stride is 48 bytes, so three elements move _Dest forward by 144.
                _Dest = ((Ogre.LinkedSkeletonAnimationSource*)((((int)(_Dest)) + 48)));
                _First = ((Ogre.LinkedSkeletonAnimationSource*)((((int)(_First)) + 48)));
            }
            Ogre.LinkedSkeletonAnimationSource* result = _Dest;
            return result;
        }

        /// <summary>
        /// Returns the pointer kept 4 bytes into the object at _It, via keg and kfu.
        /// </summary>
        internal static unsafe Ogre.LinkedSkeletonAnimationSource* kbn(std.lt* _It)
        {
            Ogre.LinkedSkeletonAnimationSource* result = keg(_It, new std._Different_checked_iterator_base_type_tag());
            return result;
        }

        /// <summary>
        /// Returns an empty tag; the argument is not read.
        /// </summary>
        internal static unsafe std._Undefined_move_tag kbo(Ogre.LinkedSkeletonAnimationSource** _Op)
        {
            std._Undefined_move_tag result = new std._Undefined_move_tag();
            return result;
        }

        /// <summary>
        /// Forwards to jyc. The tags only served to pick this overload.
        /// </summary>
        internal static unsafe Ogre.LinkedSkeletonAnimationSource* kbp(Ogre.LinkedSkeletonAnimationSource* _First, Ogre.LinkedSkeletonAnimationSource* _Last, Ogre.LinkedSkeletonAnimationSource* _Dest, std.sq* _Al, std._Undefined_move_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
        {
            Ogre.LinkedSkeletonAnimationSource* result = jyc(_First, _Last, _Dest, _Al);
            return result;
        }

        /// <summary>
        /// Unwrapping a plain pointer: returns what _It points to.
        /// </summary>
        internal static unsafe Ogre.ShadowRenderable** jye(Ogre.ShadowRenderable*** _It, std._Unchanged_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.ShadowRenderable** result = *((Ogre.ShadowRenderable***)(_It));
            return result;
        }

        /// <summary>
        /// Block copy of 4-byte ShadowRenderable* slots, with the same arithmetic as kay. An empty
        /// range returns _Dest without copying.
        /// </summary>
        internal static unsafe Ogre.ShadowRenderable** kbq(Ogre.ShadowRenderable** _First, Ogre.ShadowRenderable** _Last, Ogre.ShadowRenderable** _Dest, std.sy* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
        {
            uint count = ((uint)((((int)(_Last)) - ((int)(_First))) >> 2));
            Ogre.ShadowRenderable** result = ((Ogre.ShadowRenderable**)((((int)(_Dest)) + ((int)(count * 4)))));
            if ((count > 0))
            {
                memmove_s(((void*)(_Dest)), (count * 4), ((void*)(_First)), (count * 4));
            }
            return result;
        }

        /// <summary>
        /// Reads the pointer stored 4 bytes into the object at _It, through keh and kfy.
        /// </summary>
        internal static unsafe Ogre.ShadowRenderable** kbr(std.mf* _It)
        {
            Ogre.ShadowRenderable** result = keh(_It, new std._Different_checked_iterator_base_type_tag());
            return result;
        }

        /// <summary>
        /// Returns an empty tag value and ignores _Op.
        /// </summary>
        internal static unsafe std._Undefined_move_tag kbs(Ogre.ShadowRenderable*** _Op)
        {
            std._Undefined_move_tag result = new std._Undefined_move_tag();
            return result;
        }

        /// <summary>
        /// Forwarder to jyi; the tag arguments are unused.
        /// </summary>
        internal static unsafe Ogre.ShadowRenderable** kbt(Ogre.ShadowRenderable** _First, Ogre.ShadowRenderable** _Last, Ogre.ShadowRenderable** _Dest, std.sy* _Al, std._Undefined_move_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
        {
            Ogre.ShadowRenderable** result = jyi(_First, _Last, _Dest, _Al);
            return result;
        }

        /// <summary>
        /// Reads the ushort pointer at offset 4 of the object at _It, via kei and kfx.
        /// </summary>
        internal static unsafe ushort* kbu(std.ly* _It)
        {
            ushort* result = kei(_It, new std._Different_checked_iterator_base_type_tag());
            return result;
        }

        /// <summary>
        /// Both arguments are ignored. The returned scalar tag routes ushort ranges to a block copy
        /// such as kbw.
        /// </summary>
        internal static unsafe std._Scalar_ptr_iterator_tag kbv(std.ly* __unnamed001, ushort** __unnamed002)
        {
            std._Scalar_ptr_iterator_tag result = new std._Scalar_ptr_iterator_tag();
            return result;
        }

        /// <summary>
        /// Block copy for 2-byte elements: the count uses a shift by 1, and sizes use count*2.
        /// </summary>
        internal static unsafe ushort* kbw(ushort* _First, ushort* _Last, ushort* _Dest, std.ex* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
        {
            // For example, _First = 0x2000 and _Last = 0x2006 give 6 bytes, so count is 3 and the
            // result is _Dest + 6.
            uint count = ((uint)((((int)(_Last)) - ((int)(_First))) >> 1));
            ushort* result = ((ushort*)((((int)(_Dest)) + ((int)(count * 2)))));
            if ((count > 0))
            {
                // The byte size count*2 serves as both the destination capacity and the amount
                // copied.
                memmove_s(((void*)(_Dest)), (count * 2), ((void*)(_First)), (count * 2));
            }
            return result;
        }

        /// <summary>
        /// Reads the float pointer held at offset 4 of the object at _It, via kej and kfh.
        /// </summary>
        internal static unsafe float* kbx(std.iw* _It)
        {
            float* result = kej(_It, new std._Different_checked_iterator_base_type_tag());
            return result;
        }

        /// <summary>
        /// Both arguments are ignored. The scalar tag lets float ranges be copied as one block, as
        /// kbz does.
        /// </summary>
        internal static unsafe std._Scalar_ptr_iterator_tag kby(std.iw* __unnamed001, float** __unnamed002)
        {
            std._Scalar_ptr_iterator_tag result = new std._Scalar_ptr_iterator_tag();
            return result;
        }

        /// <summary>
        /// Block copy of 4-byte floats: count = bytes &gt;&gt; 2 and result = _Dest + count*4.
        /// Nothing is copied when count is 0.
        /// </summary>
        internal static unsafe float* kbz(float* _First, float* _Last, float* _Dest, std.pe* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
        {
            uint count = ((uint)((((int)(_Last)) - ((int)(_First))) >> 2));
            float* result = ((float*)((((int)(_Dest)) + ((int)(count * 4)))));
            if ((count > 0))
            {
                memmove_s(((void*)(_Dest)), (count * 4), ((void*)(_First)), (count * 4));
            }
            return result;
        }

        /// <summary>
        /// Reads the Pose** stored 4 bytes into the object at _It, through kek and kff.
        /// </summary>
        internal static unsafe Ogre.Pose** kca(std.ir* _It)
        {
            Ogre.Pose** result = kek(_It, new std._Different_checked_iterator_base_type_tag());
            return result;
        }

        /// <summary>
        /// Returns the scalar tag, so Pose* slots are copied as raw bytes by kcc.
        /// </summary>
        internal static unsafe std._Scalar_ptr_iterator_tag kcb(std.ir* __unnamed001, Ogre.Pose*** __unnamed002)
        {
            std._Scalar_ptr_iterator_tag result = new std._Scalar_ptr_iterator_tag();
            return result;
        }

        /// <summary>
        /// Same 4-byte block copy as kay, here for Pose* slots. An empty range returns _Dest
        /// unchanged.
        /// </summary>
        internal static unsafe Ogre.Pose** kcc(Ogre.Pose** _First, Ogre.Pose** _Last, Ogre.Pose** _Dest, std.pz* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
        {
            uint count = ((uint)((((int)(_Last)) - ((int)(_First))) >> 2));
            Ogre.Pose** result = ((Ogre.Pose**)((((int)(_Dest)) + ((int)(count * 4)))));
            if ((count > 0))
            {
                memmove_s(((void*)(_Dest)), (count * 4), ((void*)(_First)), (count * 4));
            }
            return result;
        }

        /// <summary>
        /// Reads the pointer at offset 4 of the object at _It, via kel and kfp.
        /// </summary>
        internal static unsafe Ogre.VertexData.HardwareAnimationData* kcd(std.lm* _It)
        {
            Ogre.VertexData.HardwareAnimationData* result = kel(_It, new std._Different_checked_iterator_base_type_tag());
            return result;
        }

        /// <summary>
        /// Returns the nonscalar tag, so these elements take an element-by-element path rather than
        /// a single block copy.
        /// </summary>
        internal static unsafe std._Nonscalar_ptr_iterator_tag kce(std.lm* __unnamed001, Ogre.VertexData.HardwareAnimationData** __unnamed002)
        {
            std._Nonscalar_ptr_iterator_tag result = new std._Nonscalar_ptr_iterator_tag();
            return result;
        }

        /// <summary>
        /// Reads the int pointer held 4 bytes into the object at _It, through kem and kfn.
        /// </summary>
        internal static unsafe int* kcg(std.kk* _It)
        {
            int* result = kem(_It, new std._Different_checked_iterator_base_type_tag());
            return result;
        }

        /// <summary>
        /// Scalar tag for int ranges; both arguments are unused.
        /// </summary>
        internal static unsafe std._Scalar_ptr_iterator_tag kch(std.kk* __unnamed001, int** __unnamed002)
        {
            std._Scalar_ptr_iterator_tag result = new std._Scalar_ptr_iterator_tag();
            return result;
        }

        /// <summary>
        /// Block copy of 4-byte ints. For example, 16 bytes give count 4, a result of _Dest + 16,
        /// and a single 16-byte copy.
        /// </summary>
        internal static unsafe int* kci(int* _First, int* _Last, int* _Dest, std.qv* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
        {
            uint count = ((uint)((((int)(_Last)) - ((int)(_First))) >> 2));
            int* result = ((int*)((((int)(_Dest)) + ((int)(count * 4)))));
            if ((count > 0))
            {
                memmove_s(((void*)(_Dest)), (count * 4), ((void*)(_First)), (count * 4));
            }
            return result;
        }

        /// <summary>
        /// Reads the pointer at offset 4 of the object at _It, via ken and kfl.
        /// </summary>
        internal static unsafe Ogre.GpuProgramParameters.AutoConstantEntry* kcj(std.kj* _It)
        {
            Ogre.GpuProgramParameters.AutoConstantEntry* result = ken(_It, new std._Different_checked_iterator_base_type_tag());
            return result;
        }

        /// <summary>
        /// Nonscalar tag for these entries; both arguments are ignored.
        /// </summary>
        internal static unsafe std._Nonscalar_ptr_iterator_tag kck(std.kj* __unnamed001, Ogre.GpuProgramParameters.AutoConstantEntry** __unnamed002)
        {
            std._Nonscalar_ptr_iterator_tag result = new std._Nonscalar_ptr_iterator_tag();
            return result;
        }

        /// <summary>
        /// Returns the pointer stored 4 bytes into the object at _It, as read by kdu. The tag is
        /// unused.
        /// </summary>
        internal static unsafe stdext.mr._List_position* kcm(std.ms* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            stdext.mr._List_position* result = kdu(_It);
            return result;
        }

        /// <summary>
        /// Reads the Light** at offset 4 of the object at _It, via keo and kfj.
        /// </summary>
        internal static unsafe Ogre.Light** kcn(std.jw* _It)
        {
            Ogre.Light** result = keo(_It, new std._Different_checked_iterator_base_type_tag());
            return result;
        }

        /// <summary>
        /// Scalar tag, so Light* slots are copied as one block by kcp.
        /// </summary>
        internal static unsafe std._Scalar_ptr_iterator_tag kco(std.jw* __unnamed001, Ogre.Light*** __unnamed002)
        {
            std._Scalar_ptr_iterator_tag result = new std._Scalar_ptr_iterator_tag();
            return result;
        }

        /// <summary>
        /// Same steps as kay: count from the byte distance divided by 4, end address computed
        /// first, and the copy skipped when empty.
        /// </summary>
        internal static unsafe Ogre.Light** kcp(Ogre.Light** _First, Ogre.Light** _Last, Ogre.Light** _Dest, std.rg* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
        {
            uint count = ((uint)((((int)(_Last)) - ((int)(_First))) >> 2));
            Ogre.Light** result = ((Ogre.Light**)((((int)(_Dest)) + ((int)(count * 4)))));
            if ((count > 0))
            {
                memmove_s(((void*)(_Dest)), (count * 4), ((void*)(_First)), (count * 4));
            }
            return result;
        }

        /// <summary>
        /// Reads the Usage pointer at offset 4 of the object at _It, via kep and kfr.
        /// </summary>
        internal static unsafe Ogre.HardwareBuffer.Usage* kcq(std.lp* _It)
        {
            Ogre.HardwareBuffer.Usage* result = kep(_It, new std._Different_checked_iterator_base_type_tag());
            return result;
        }

        /// <summary>
        /// Usage ranges get the nonscalar tag. They are still only 4 bytes per element, and kbc
        /// copies them one at a time.
        /// </summary>
        internal static unsafe std._Nonscalar_ptr_iterator_tag kcr(std.lp* __unnamed001, Ogre.HardwareBuffer.Usage** __unnamed002)
        {
            std._Nonscalar_ptr_iterator_tag result = new std._Nonscalar_ptr_iterator_tag();
            return result;
        }

        /// <summary>
        /// Reads the Bone** at offset 4 of the object at _It, through keq and kft.
        /// </summary>
        internal static unsafe Ogre.Bone** kct(std.lw* _It)
        {
            Ogre.Bone** result = keq(_It, new std._Different_checked_iterator_base_type_tag());
            return result;
        }

        /// <summary>
        /// Scalar tag for Bone* slots; both arguments are ignored.
        /// </summary>
        internal static unsafe std._Scalar_ptr_iterator_tag kcu(std.lw* __unnamed001, Ogre.Bone*** __unnamed002)
        {
            std._Scalar_ptr_iterator_tag result = new std._Scalar_ptr_iterator_tag();
            return result;
        }

        /// <summary>
        /// Same block copy as kbh. A 0-byte range returns _Dest without calling the copy.
        /// </summary>
        internal static unsafe Ogre.Bone** kcv(Ogre.Bone** _First, Ogre.Bone** _Last, Ogre.Bone** _Dest, std.sg* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
        {
            uint count = ((uint)((((int)(_Last)) - ((int)(_First))) >> 2));
            Ogre.Bone** result = ((Ogre.Bone**)((((int)(_Dest)) + ((int)(count * 4)))));
            if ((count > 0))
            {
                memmove_s(((void*)(_Dest)), (count * 4), ((void*)(_First)), (count * 4));
            }
            return result;
        }

        /// <summary>
        /// Reads the pointer at offset 4 of the object at _It, via ker and kfv.
        /// </summary>
        internal static unsafe Ogre.LinkedSkeletonAnimationSource* kcw(std.lx* _It)
        {
            Ogre.LinkedSkeletonAnimationSource* result = ker(_It, new std._Different_checked_iterator_base_type_tag());
            return result;
        }

        /// <summary>
        /// Nonscalar tag, so these 48-byte elements are copied with kdm one at a time, as in kbl.
        /// </summary>
        internal static unsafe std._Nonscalar_ptr_iterator_tag kcx(std.lx* __unnamed001, Ogre.LinkedSkeletonAnimationSource** __unnamed002)
        {
            std._Nonscalar_ptr_iterator_tag result = new std._Nonscalar_ptr_iterator_tag();
            return result;
        }

        /// <summary>
        /// Reads the ShadowRenderable** at offset 4 of the object at _It, via kes and kfz.
        /// </summary>
        internal static unsafe Ogre.ShadowRenderable** kcz(std.mg* _It)
        {
            Ogre.ShadowRenderable** result = kes(_It, new std._Different_checked_iterator_base_type_tag());
            return result;
        }

        /// <summary>
        /// Scalar tag for ShadowRenderable* slots; the arguments are unused.
        /// </summary>
        internal static unsafe std._Scalar_ptr_iterator_tag kda(std.mg* __unnamed001, Ogre.ShadowRenderable*** __unnamed002)
        {
            std._Scalar_ptr_iterator_tag result = new std._Scalar_ptr_iterator_tag();
            return result;
        }

        /// <summary>
        /// Same block copy as kbq: count = bytes / 4 and result = _Dest + count*4.
        /// </summary>
        internal static unsafe Ogre.ShadowRenderable** kdb(Ogre.ShadowRenderable** _First, Ogre.ShadowRenderable** _Last, Ogre.ShadowRenderable** _Dest, std.sy* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
        {
            uint count = ((uint)((((int)(_Last)) - ((int)(_First))) >> 2));
            Ogre.ShadowRenderable** result = ((Ogre.ShadowRenderable**)((((int)(_Dest)) + ((int)(count * 4)))));
            if ((count > 0))
            {
                memmove_s(((void*)(_Dest)), (count * 4), ((void*)(_First)), (count * 4));
            }
            return result;
        }

        /// <summary>
        /// Bare-pointer unwrap: returns the value stored at _It as is.
        /// </summary>
        internal static unsafe stdext.mr._List_position* jza(stdext.mr._List_position** _It, std._Unchanged_checked_iterator_base_type_tag __unnamed001)
        {
            stdext.mr._List_position* result = *((stdext.mr._List_position**)(_It));
            return result;
        }

        /// <summary>
        /// Forwards to ket with the range, destination and allocator-like argument. The tags are
        /// dropped.
        /// </summary>
        internal static unsafe stdext.mr._List_position* kdd(stdext.mr._List_position* _First, stdext.mr._List_position* _Last, stdext.mr._List_position* _Dest, std.aea* _Al, std._Undefined_move_tag __unnamed004, std._Range_checked_iterator_tag __unnamed005)
        {
            stdext.mr._List_position* result = ket(_First, _Last, _Dest, _Al);
            return result;
        }

        /// <summary>
        /// Empty body: nothing needs to run for this element type when it is destroyed here.
        /// </summary>
        internal static unsafe void kdf(Ogre.VertexData.HardwareAnimationData* _Ptr)
        {
        }

        /// <summary>
        /// Empty body; no per-element work is done for this type.
        /// </summary>
        internal static unsafe void kdg(Ogre.GpuProgramParameters.AutoConstantEntry* _Ptr)
        {
        }

        /// <summary>
        /// Empty body; this element type needs no cleanup here.
        /// </summary>
        internal static unsafe void kdi(stdext.mr._List_position* _Ptr)
        {
        }

        /// <summary>
        /// Empty body; Usage values need no teardown.
        /// </summary>
        internal static unsafe void kdj(Ogre.HardwareBuffer.Usage* _Ptr)
        {
        }

        /// <summary>
        /// Runs the element's cleanup through kdn with flags 0. Bit 1 is clear, so the storage is
        /// not freed and stays owned by the caller.
        /// </summary>
        internal static unsafe void kdk(Ogre.LinkedSkeletonAnimationSource* _Ptr)
        {
            kdn(_Ptr, 0);
        }

        /// <summary>
        /// Assignment for the 48-byte element, done in three parts. The start of the object goes
        /// through zcm, the SkeletonPtr at offset 28 goes through zek, and the float at offset 44
        /// is copied directly. Returning x lets callers such as kbl chain or ignore the result.
        /// </summary>
        internal static unsafe Ogre.LinkedSkeletonAnimationSource* kdm(Ogre.LinkedSkeletonAnimationSource* x, Ogre.LinkedSkeletonAnimationSource* other)
        {
            zcm(((std.dh*)(x)), ((std.dh*)(other)));
            zek(((Ogre.SkeletonPtr*)(((int)(x)) + 28)), ((Ogre.SkeletonPtr*)(((int)(other)) + 28)));
            *((float*)(((int)(x)) + 44)) = *((float*)(((int)(other)) + 44));
            Ogre.LinkedSkeletonAnimationSource* result = x;
            return result;
        }

        /// <summary>
        /// Runs kdp on the object first. The memory is released only when bit 1 of flags is set:
        /// flags 0 cleans up in place, while flags 1 cleans up and then deletes. The returned
        /// address must not be dereferenced after a delete.
        /// </summary>
        internal static unsafe void* kdn(Ogre.LinkedSkeletonAnimationSource* this_, uint flags)
        {
            kdp(this_);
            if ((flags & 1) != 0) 
            {
                delete(this_);
            }
            return this_;
        }

        /// <summary>
        /// Forwards to kev. The first argument is never read.
        /// </summary>
        internal static unsafe void kdq(std.qj* __unnamed001, Ogre.VertexData.HardwareAnimationData* _Ptr, Ogre.VertexData.HardwareAnimationData* _Val)
        {
            kev(_Ptr, _Val);
        }

        /// <summary>
        /// Forwards to kew and ignores the first argument.
        /// </summary>
        internal static unsafe void kdr(std.qz* __unnamed001, Ogre.GpuProgramParameters.AutoConstantEntry* _Ptr, Ogre.GpuProgramParameters.AutoConstantEntry* _Val)
        {
            kew(_Ptr, _Val);
        }

        /// <summary>
        /// Forwards to kex, which builds a Usage copy at _Ptr. The first argument is unused.
        /// </summary>
        internal static unsafe void kds(std.sa* __unnamed001, Ogre.HardwareBuffer.Usage* _Ptr, Ogre.HardwareBuffer.Usage* _Val)
        {
            kex(_Ptr, _Val);
        }

        /// <summary>
        /// Forwards to kez; the first argument plays no part.
        /// </summary>
        internal static unsafe void kdt(std.sq* __unnamed001, Ogre.LinkedSkeletonAnimationSource* _Ptr, Ogre.LinkedSkeletonAnimationSource* _Val)
        {
            kez(_Ptr, _Val);
        }

        /// <summary>
        /// Loads the pointer stored 4 bytes into the object at this_.
        /// </summary>
        internal static unsafe stdext.mr._List_position* kdu(std.ms* this_)
        {
            stdext.mr._List_position* result = *((stdext.mr._List_position**)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Returns the ParameterDef pointer that kfb reads at offset 4. The tag is ignored.
        /// </summary>
        internal static unsafe Ogre.ParameterDef* kdv(std.ka* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.ParameterDef* result = kfb(_It);
            return result;
        }

        /// <summary>
        /// Returns what kfw reads at offset 4 of the object at _It.
        /// </summary>
        internal static unsafe ushort* kdx(std.lv* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            ushort* result = kfw(_It);
            return result;
        }

        /// <summary>
        /// Returns what kfg reads at offset 4.
        /// </summary>
        internal static unsafe float* kdy(std.iv* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            float* result = kfg(_It);
            return result;
        }

        /// <summary>
        /// Returns what kfe reads at offset 4.
        /// </summary>
        internal static unsafe Ogre.Pose** kdz(std.iq* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.Pose** result = kfe(_It);
            return result;
        }

        /// <summary>
        /// Returns what kfo reads at offset 4.
        /// </summary>
        internal static unsafe Ogre.VertexData.HardwareAnimationData* kea(std.lk* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.VertexData.HardwareAnimationData* result = kfo(_It);
            return result;
        }

        /// <summary>
        /// Returns what kfm reads at offset 4.
        /// </summary>
        internal static unsafe int* keb(std.ki* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            int* result = kfm(_It);
            return result;
        }

        /// <summary>
        /// Returns what kfk reads at offset 4.
        /// </summary>
        internal static unsafe Ogre.GpuProgramParameters.AutoConstantEntry* kec(std.kg* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.GpuProgramParameters.AutoConstantEntry* result = kfk(_It);
            return result;
        }

        /// <summary>
        /// Returns what kfi reads at offset 4; kaz reaches this.
        /// </summary>
        internal static unsafe Ogre.Light** ked(std.jv* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.Light** result = kfi(_It);
            return result;
        }

        /// <summary>
        /// Returns what kfq reads at offset 4.
        /// </summary>
        internal static unsafe Ogre.HardwareBuffer.Usage* kee(std.lo* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.HardwareBuffer.Usage* result = kfq(_It);
            return result;
        }

        /// <summary>
        /// Returns what kff... no: what kfs reads at offset 4.
        /// </summary>
        internal static unsafe Ogre.Bone** kef(std.lr* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.Bone** result = kfs(_It);
            return result;
        }

        /// <summary>
        /// Returns what kfu reads at offset 4.
        /// </summary>
        internal static unsafe Ogre.LinkedSkeletonAnimationSource* keg(std.lt* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.LinkedSkeletonAnimationSource* result = kfu(_It);
            return result;
        }

        /// <summary>
        /// Returns what kfy reads at offset 4.
        /// </summary>
        internal static unsafe Ogre.ShadowRenderable** keh(std.mf* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.ShadowRenderable** result = kfy(_It);
            return result;
        }

        /// <summary>
        /// Returns what kfx reads at offset 4.
        /// </summary>
        internal static unsafe ushort* kei(std.ly* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            ushort* result = kfx(_It);
            return result;
        }

        /// <summary>
        /// Returns what kfh reads at offset 4.
        /// </summary>
        internal static unsafe float* kej(std.iw* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            float* result = kfh(_It);
            return result;
        }

        /// <summary>
        /// Returns what kff reads at offset 4.
        /// </summary>
        internal static unsafe Ogre.Pose** kek(std.ir* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.Pose** result = kff(_It);
            return result;
        }

        /// <summary>
        /// Returns what kfp reads at offset 4.
        /// </summary>
        internal static unsafe Ogre.VertexData.HardwareAnimationData* kel(std.lm* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.VertexData.HardwareAnimationData* result = kfp(_It);
            return result;
        }

        /// <summary>
        /// Returns what kfn reads at offset 4.
        /// </summary>
        internal static unsafe int* kem(std.kk* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            int* result = kfn(_It);
            return result;
        }

        /// <summary>
        /// Returns what kfl reads at offset 4.
        /// </summary>
        internal static unsafe Ogre.GpuProgramParameters.AutoConstantEntry* ken(std.kj* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.GpuProgramParameters.AutoConstantEntry* result = kfl(_It);
            return result;
        }

        /// <summary>
        /// Returns what kfj reads at offset 4.
        /// </summary>
        internal static unsafe Ogre.Light** keo(std.jw* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.Light** result = kfj(_It);
            return result;
        }

        /// <summary>
        /// Returns what kfr reads at offset 4.
        /// </summary>
        internal static unsafe Ogre.HardwareBuffer.Usage* kep(std.lp* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.HardwareBuffer.Usage* result = kfr(_It);
            return result;
        }

        /// <summary>
        /// Returns what kft reads at offset 4.
        /// </summary>
        internal static unsafe Ogre.Bone** keq(std.lw* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.Bone** result = kft(_It);
            return result;
        }

        /// <summary>
        /// Returns what kfv reads at offset 4.
        /// </summary>
        internal static unsafe Ogre.LinkedSkeletonAnimationSource* ker(std.lx* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.LinkedSkeletonAnimationSource* result = kfv(_It);
            return result;
        }

        /// <summary>
        /// Returns what kfz reads at offset 4.
        /// </summary>
        internal static unsafe Ogre.ShadowRenderable** kes(std.mg* _It, std._Different_checked_iterator_base_type_tag __unnamed001)
        {
            Ogre.ShadowRenderable** result = kfz(_It);
            return result;
        }

        internal static unsafe void kex(Ogre.HardwareBuffer.Usage* _Ptr, Ogre.HardwareBuffer.Usage* _Val)
        {
            Ogre.HardwareBuffer.Usage* ptr;
            void* nvPtr = ((void*)(_Ptr));
            ptr = ((Ogre.HardwareBuffer.Usage*)(@new(4, nvPtr)));
            // A null result from @new skips the write, so _Val is then not read at all.
            if ((ptr != null))
            {
                *ptr = *_Val;
            }
        }

        /// <summary>
        /// The pointer this reader returns sits 4 bytes into the object. The first 4 bytes are
        /// skipped.
        /// </summary>
        internal static unsafe Ogre.ParameterDef* kfb(std.ka* this_)
        {
            Ogre.ParameterDef* result = *((Ogre.ParameterDef**)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Same offset-4 load, typed as Pose**.
        /// </summary>
        internal static unsafe Ogre.Pose** kfe(std.iq* this_)
        {
            Ogre.Pose** result = *((Ogre.Pose***)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Same offset-4 load as kfe, for a different argument type.
        /// </summary>
        internal static unsafe Ogre.Pose** kff(std.ir* this_)
        {
            Ogre.Pose** result = *((Ogre.Pose***)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Offset-4 load returning a float pointer.
        /// </summary>
        internal static unsafe float* kfg(std.iv* this_)
        {
            float* result = *((float**)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Offset-4 load returning a float pointer, like kfg.
        /// </summary>
        internal static unsafe float* kfh(std.iw* this_)
        {
            float* result = *((float**)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Offset-4 load returning Light**.
        /// </summary>
        internal static unsafe Ogre.Light** kfi(std.jv* this_)
        {
            Ogre.Light** result = *((Ogre.Light***)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Offset-4 load returning Light**, like kfi.
        /// </summary>
        internal static unsafe Ogre.Light** kfj(std.jw* this_)
        {
            Ogre.Light** result = *((Ogre.Light***)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Offset-4 load of an AutoConstantEntry pointer.
        /// </summary>
        internal static unsafe Ogre.GpuProgramParameters.AutoConstantEntry* kfk(std.kg* this_)
        {
            Ogre.GpuProgramParameters.AutoConstantEntry* result = *((Ogre.GpuProgramParameters.AutoConstantEntry**)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Offset-4 load, like kfk.
        /// </summary>
        internal static unsafe Ogre.GpuProgramParameters.AutoConstantEntry* kfl(std.kj* this_)
        {
            Ogre.GpuProgramParameters.AutoConstantEntry* result = *((Ogre.GpuProgramParameters.AutoConstantEntry**)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Offset-4 load returning an int pointer.
        /// </summary>
        internal static unsafe int* kfm(std.ki* this_)
        {
            int* result = *((int**)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Offset-4 load returning an int pointer, like kfm.
        /// </summary>
        internal static unsafe int* kfn(std.kk* this_)
        {
            int* result = *((int**)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Offset-4 load of a HardwareAnimationData pointer.
        /// </summary>
        internal static unsafe Ogre.VertexData.HardwareAnimationData* kfo(std.lk* this_)
        {
            Ogre.VertexData.HardwareAnimationData* result = *((Ogre.VertexData.HardwareAnimationData**)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Offset-4 load, like kfo.
        /// </summary>
        internal static unsafe Ogre.VertexData.HardwareAnimationData* kfp(std.lm* this_)
        {
            Ogre.VertexData.HardwareAnimationData* result = *((Ogre.VertexData.HardwareAnimationData**)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Offset-4 load of a Usage pointer.
        /// </summary>
        internal static unsafe Ogre.HardwareBuffer.Usage* kfq(std.lo* this_)
        {
            Ogre.HardwareBuffer.Usage* result = *((Ogre.HardwareBuffer.Usage**)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Offset-4 load, like kfq.
        /// </summary>
        internal static unsafe Ogre.HardwareBuffer.Usage* kfr(std.lp* this_)
        {
            Ogre.HardwareBuffer.Usage* result = *((Ogre.HardwareBuffer.Usage**)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Offset-4 load returning Bone**.
        /// </summary>
        internal static unsafe Ogre.Bone** kfs(std.lr* this_)
        {
            Ogre.Bone** result = *((Ogre.Bone***)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Offset-4 load returning Bone**, like kfs.
        /// </summary>
        internal static unsafe Ogre.Bone** kft(std.lw* this_)
        {
            Ogre.Bone** result = *((Ogre.Bone***)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Offset-4 load of a LinkedSkeletonAnimationSource pointer.
        /// </summary>
        internal static unsafe Ogre.LinkedSkeletonAnimationSource* kfu(std.lt* this_)
        {
            Ogre.LinkedSkeletonAnimationSource* result = *((Ogre.LinkedSkeletonAnimationSource**)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Offset-4 load, like kfu.
        /// </summary>
        internal static unsafe Ogre.LinkedSkeletonAnimationSource* kfv(std.lx* this_)
        {
            Ogre.LinkedSkeletonAnimationSource* result = *((Ogre.LinkedSkeletonAnimationSource**)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Offset-4 load returning a ushort pointer.
        /// </summary>
        internal static unsafe ushort* kfw(std.lv* this_)
        {
            ushort* result = *((ushort**)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Offset-4 load returning a ushort pointer, like kfw.
        /// </summary>
        internal static unsafe ushort* kfx(std.ly* this_)
        {
            ushort* result = *((ushort**)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Offset-4 load returning ShadowRenderable**.
        /// </summary>
        internal static unsafe Ogre.ShadowRenderable** kfy(std.mf* this_)
        {
            Ogre.ShadowRenderable** result = *((Ogre.ShadowRenderable***)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Offset-4 load, like kfy.
        /// </summary>
        internal static unsafe Ogre.ShadowRenderable** kfz(std.mg* this_)
        {
            Ogre.ShadowRenderable** result = *((Ogre.ShadowRenderable***)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Loads the node pointer stored 4 bytes into the object at this_.
        /// </summary>
        internal static unsafe std.vi._Node* kgc(std.lc.ld* this_)
        {
            std.vi._Node* result = *((std.vi._Node**)(((int)(this_)) + 4));
            return result;
        }

        /// <summary>
        /// Treats the address 16 bytes into this_ as a std.ot and returns whatever unsigned value
        /// kgf computes from it.
        /// </summary>
        internal static unsafe uint kgd(std.lc* this_)
        {
            uint result = kgf(((std.ot*)(((int)(this_)) + 16)));
            return result;
        }

        /// <summary>
        /// Forwards the element and source to kgh. The first argument is not used.
        /// </summary>
        internal static unsafe void kge(std.ot* __unnamed001, Ogre.VertexElement* _Ptr, Ogre.VertexElement* _Val)
        {
            kgh(_Ptr, _Val);
        }
    }
}
