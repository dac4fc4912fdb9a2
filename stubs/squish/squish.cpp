// Stand-in for the Windows build of the squish DLL (not that build): Debian's libsquish under plain C names, since its Compress is only an inline in the header.
#include <squish.h>

extern "C" void squish_compress(const squish::u8* rgba, void* block, int flags) { squish::Compress(rgba, block, flags); }
extern "C" void squish_decompress(squish::u8* rgba, const void* block, int flags) { squish::Decompress(rgba, block, flags); }
