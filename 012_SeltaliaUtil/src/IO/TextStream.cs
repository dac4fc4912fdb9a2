/*
 * Adapts a TextWriter to a write-only, non-seekable Stream. Written bytes are decoded with the
 * writer's own Encoding and forwarded as characters, and Flush flushes the writer.
 */
using System;
using System.IO;

namespace Seltalia.Util.IO
{
	public class TextStream : Stream
	{
		private readonly TextWriter textWriter;

		public TextStream(TextWriter textWriter) { this.textWriter = textWriter; }

		/// <summary>
		/// Each call is decoded on its own, so callers should pass whole characters per call and
		/// not split a multi-byte sequence across calls.
		/// </summary>
		public override void Write(byte[] buffer, int index, int count) { this.textWriter.Write(this.textWriter.Encoding.GetChars(buffer, index, count)); }

		public override void Flush() { this.textWriter.Flush(); }

		public override bool CanRead { get { return false; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return true; } }
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

		public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }
	}
}
