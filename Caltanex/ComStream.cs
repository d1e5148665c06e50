using System;
using System.Runtime.InteropServices;
using System.IO;

namespace Caltanex
{
/// <summary>
/// Adapts a .NET Stream for COM callers. Write ignores the count pointer and Stat returns
/// an empty STATSTG, so callers cannot learn byte counts or the stream length through this wrapper.
/// </summary>
public class ComStream : UCOMIStream
{
    Stream stream;

    public ComStream(Stream stream) {
        this.stream = stream;
    }
    void UCOMIStream.Clone(out UCOMIStream ppstm) { ppstm = null; }
    public void Commit(int grfCommitFlags) {}
    public void CopyTo(UCOMIStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) {}
    public void LockRegion(long libOffset, long cb, int dwLockType) {}
    public void Read(byte[] pv, int cb, IntPtr pcbRead) {
        int read = stream.Read(pv, 0, cb);
        if (pcbRead != IntPtr.Zero) Marshal.WriteInt32(pcbRead, read);
    }
    public void Revert() {}
    void UCOMIStream.Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition) {
        // Casting the COM origin straight to SeekOrigin works because both use 0, 1 and 2 for
        // begin, current and end.
        stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
    }
    public void SetSize(long libNewSize) {
        stream.SetLength(libNewSize);
    }
    public void Stat(out STATSTG pstatstg, int grfStatFlag) {
        pstatstg = new STATSTG();
    }
    public void UnlockRegion(long libOffset, long cb, int dwLockType) {}
    public void Write(byte[] pv, int cb, IntPtr pcbWritten) {
        stream.Write(pv, 0, cb);
    }

}
}
