/*
 * Runs a phone number through the TAPI lineTranslateAddress call and returns its dialable form, or
 * returns the input unchanged when translation fails. GetTranslateAddress grows an unmanaged
 * buffer until the variable-size result fits, then copies it into a managed array.
 * TranslatePhoneNumber then reads the dialable string out of that array at the offset the header
 * reports.
 */
using System;

namespace Caltanex
{
	/// Common Routines that should be everywhere
	public partial class Common
	{
	    public static string TranslatePhoneNumber(string PhoneNumber)
		{

			byte[] translateBuffer = null;
            LineTranslateOutput TranslateData = new LineTranslateOutput();
            LineErrReturn retVal = GetTranslateAddress(PhoneNumber, ref TranslateData, ref translateBuffer);
		    Console.WriteLine(retVal);

            if (retVal != LineErrReturn.SUCCESS)
			{
				return PhoneNumber;
			}

            // Only the dialable string is decoded, at the offset and size the header gives, up to
            // its terminator. lineTranslateAddress is the ANSI entry point, so the text is ANSI.
            PhoneNumber = System.Text.Encoding.Default.GetString(translateBuffer, (int)TranslateData.dwDialableStringOffset, (int)TranslateData.dwDialableStringSize);
            // Cutting at the first NUL drops the terminator and anything after it.
            int endIndex = PhoneNumber.IndexOf('\0');
            if (endIndex >= 0)
                PhoneNumber = PhoneNumber.Substring(0, endIndex);
			Console.WriteLine(PhoneNumber);
			return PhoneNumber;
		}
		

		internal static LineErrReturn GetTranslateAddress(string DialNumber, ref LineTranslateOutput TranslateOutput, ref byte[] totalbuffer)
		{

			int temp = 1;
			int nSize = System.Runtime.InteropServices.Marshal.SizeOf(TranslateOutput);
			
			int UsedSize = nSize;
			int nNeededSize = nSize;
			
			bool running = true;
		    LineErrReturn retVal = LineErrReturn.LINEERR_STRUCTURETOOSMALL;
		    while(running)
			{		
				
				// The first pass uses only the header size. Each later pass is sized from the
				// previous dwNeededSize: dwTotalSize becomes (needed - nSize + 1) + nSize - 1 =
				// needed, so a first call that reports 80 needed bytes leads to an 80-byte second
				// pass.
				if ((nNeededSize-UsedSize) > 0)
					temp = (nNeededSize - nSize + 1);
				else
					temp = 1;
					
				TranslateOutput.dwTotalSize = (uint) (temp + nSize - 1);
				IntPtr pData = System.Runtime.InteropServices.Marshal.AllocHGlobal(nNeededSize);
				System.Runtime.InteropServices.Marshal.StructureToPtr(TranslateOutput, pData, true);

				retVal = WinAPI.lineTranslateAddress(IntPtr.Zero, 5, 0x00020000, DialNumber, 0, LineTranslateOption.LINETRANSLATEOPTION_FORCELD, pData);
				System.Runtime.InteropServices.Marshal.PtrToStructure(pData,TranslateOutput);

				UsedSize   = (int)TranslateOutput.dwTotalSize;
				nNeededSize = (int)TranslateOutput.dwNeededSize;
				
				// Loop again while the call succeeds but reports more bytes needed than were
				// supplied, or while it fails with STRUCTURETOOSMALL. Any other result, success or
				// error, ends the loop, and its buffer is copied out.
				running = ((retVal == LineErrReturn.SUCCESS) & nNeededSize > UsedSize) | (retVal == LineErrReturn.LINEERR_STRUCTURETOOSMALL);
				if (!running)
				{
					totalbuffer = new System.Byte[UsedSize];
					System.Runtime.InteropServices.Marshal.Copy(pData, totalbuffer, 0, UsedSize);
				}
				System.Runtime.InteropServices.Marshal.FreeHGlobal(pData);
			}
			return retVal;
		}
	}
}
