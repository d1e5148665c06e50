/*
 * Encodes licence data into a serial string, decodes it back, and uses the decoded values to
 * decide whether a registration is accepted. encryptSerial builds a ten-character block from the
 * expiry date and four venue-name characters, swapping each date digit for a letter from the
 * per-digit tables. It then appends numeric groups for the edition, support and application flags,
 * each offset by the expiry day. decryptSerial reverses this with the same tables and subtracts
 * the day to recover the flags. checkSerial decodes a registration and compares the result with
 * the venue name, a reservation count and the current date. Errors are absorbed: encoding returns
 * an empty string, decoding keeps its defaults and checking returns false.
 */
using System;

namespace BelraBex
{
    public class SdlSerial
    {
        #region Fields

        /// <summary>
        /// Length of the date-and-venue block; the date string "yyyy/MM/dd" is exactly ten
        /// characters.
        /// </summary>
        const int cLen = 10;
        /// <summary>
        /// Each table lists five replacement characters for one digit. The nth time a digit occurs
        /// in the date block it takes the nth entry, so a repeated digit maps to different letters
        /// within one serial.
        /// </summary>
        private char[] zero = {'A','U','x','n','T'};
        private char[] one = { 'C', 'W', 'w' ,'l','R'};
        private char[] two = { 'E', 'Y', 'v','j','P' };
        private char[] three = { 'G', 'a', 'u','h','N' };
        private char[] four = { 'I', 'c', 't','f','L' };
        private char[] five = { 'K', 'e', 's','d','J' };
        private char[] six = { 'M', 'g', 'r','b','H' };
        private char[] seven = { 'O', 'i', 'q','Z','F' };
        private char[] eight = { 'Q', 'k', 'p', 'X', 'D' };
        private char[] nine = { 'S', 'm', 'o','V','B' };
        /// <summary>
        /// Bitwise OR of four ApplicationTypes flags, usable as an appTypes value.
        /// </summary>
        public static int defaultApps = (int) ApplicationTypes.Web_Booking |
                                            (int) ApplicationTypes.SBE | (int)ApplicationTypes.Time_Engine | (int)ApplicationTypes.Point_Of_Sale;
        #endregion

        #region Constructor
        public SdlSerial(){

        }
        #endregion

        #region Methods

        /// <summary>
        /// Encrypt the serial number
        /// </summary>
        /// <param name="expiryDate">The expirydate</param>
        /// <param name="venueName">The Venue Name</param>
        /// <param name="isSBE">Is it SBE</param>
        /// <param name="isDemo">Is it a demo version</param>
        /// <param name="hasSupport">Does it have a support package</param>
        /// <param name="appTypes">The allowed Application types</param>
        public String encryptSerial(DateTime expiryDate, String venueName, bool isSBE, bool isDemo, bool hasSupport, int appTypes)
        {
            try
            {

                int i, q, k, j, jj, kk, qq, ii, ll, jjj, kkk;
                char[] array = new char[cLen];
                char[] chars = null;
                String serial = "";
                // Zero padding fixes the layout: year at 0-3, slashes at 4 and 7, month at 5-6 and
                // day at 8-9.
                String dd = expiryDate.Day.ToString("00");
                String mm = expiryDate.Month.ToString("00");
                String yy = expiryDate.Year.ToString("0000");
                String strDate = yy + "/" + mm + "/" + dd;
                chars = strDate.ToCharArray();


                for (i = 0; i < cLen; i++)
                {
                    // Positions 0, 1, 4 and 7 hold the year's first two digits and both slashes,
                    // so venue characters 1, 3, 2 and 0 replace them. decryptSerial therefore
                    // assumes the year begins with "20". A venue name shorter than four characters
                    // throws here and yields an empty serial.
                    switch (i)
                    {
                        case 0:
                            array[i] = Convert.ToChar(venueName.Substring(1, 1));
                            break;
                        case 1:
                            array[i] = Convert.ToChar(venueName.Substring(3, 1));
                            break;
                        case 4:
                            array[i] = Convert.ToChar(venueName.Substring(2, 1));
                            break;
                        case 7:
                            array[i] = Convert.ToChar(venueName.Substring(0, 1));
                            break;
                        default:
                            array[i] = chars[i];
                            break;
                    }
                }

                // Each counter tracks how many times its digit has been used, which selects the
                // next entry in that digit's table.
                q = k = j = jj = kk = qq = ii = ll = jjj = kkk = 0;

                for (i = 0; i < cLen; i++)
                {
                    // Only positions 2, 3, 5, 6, 8 and 9 are date digits. For 7 March 2025
                    // ("2025/03/07") they take two[0], five[0], zero[0], three[0], zero[1] and
                    // seven[0]; the second '0' takes the next entry of zero.
                    if (i > 1 && i != 4 && i != 7)
                    {
                        if (array[i] == '0')
                        {
                            array[i] = zero[j];
                            j++;
                        }
                        else if (array[i] == '1')
                        {
                            array[i] = one[q];
                            q++;
                        }
                        else if (array[i] == '2')
                        {
                            array[i] = two[k];
                            k++;
                        }
                        else if (array[i] == '3')
                        {
                            array[i] = three[jj];
                            jj++;
                        }
                        else if (array[i] == '4')
                        {
                            array[i] = four[kk];
                            kk++;
                        }
                        else if (array[i] == '5')
                        {
                            array[i] = five[qq];
                            qq++;
                        }
                        else if (array[i] == '6')
                        {
                            array[i] = six[ii];
                            ii++;
                        }
                        else if (array[i] == '7')
                        {
                            array[i] = seven[ll];
                            ll++;
                        }
                        else if (array[i] == '8')
                        {
                            array[i] = eight[jjj];
                            jjj++;
                        }
                        else if (array[i] == '9')
                        {
                            array[i] = nine[kkk];
                            kkk++;
                        }
                    }
                }
                foreach (char c in array)
                {
                    // Spaces from the venue name become '-' so the serial has no blanks;
                    // decryptSerial turns them back into spaces.
                    if (c == ' ')
                    {
                        serial += "-";
                    }
                    else
                    {
                        serial += c.ToString();
                    }
                }
                // Edition pair: day+6 for an SBE demo, day+5 for full SBE and day+3 otherwise. On
                // day 7 these give "13", "12" and "10".
                if (isSBE)
                {
                    if (isDemo)
                    {
                        serial += (expiryDate.Day + 6).ToString("00");
                    }
                    else
                    {
                        serial += (expiryDate.Day + 5).ToString("00");
                    }
                }
                else
                {
                    serial += (expiryDate.Day + 3).ToString("00");
                }
                // Support pair: day+4 with support, day+3 without.
                if (hasSupport)
                {
                    serial += (expiryDate.Day + 4).ToString("00");
                }
                else
                {
                    serial += (expiryDate.Day + 3).ToString("00");
                }
                // Application flags plus the day, padded to four digits; flags 15 on day 7 give
                // "0022". This makes the full serial 18 characters.
                serial += (appTypes + expiryDate.Day).ToString("0000");
                return serial.Trim();
            }
            catch
            {
                // Any exception, such as an index past the end of a table, gives an empty serial.
                return "";
            }
        }

        /// <summary>
        /// Decrypt the serial and return all fields
        /// </summary>
        /// <param name="serialValue">Serial number</param>
        /// <param name="expDate">Expiry Date</param>
        /// <param name="venName">Venue Name (First 4 characters of the venue name)</param>
        /// <param name="isSBE">Is the serial an SBE one</param>
        /// <param name="isDemo">Is it a demo version</param>
        /// <param name="SupportPackage1">Does it have a support package</param>
        /// <param name="appTypes">The allowed applications</param>
        public void decryptSerial(String serialValue,
            out DateTime expDate, out String venName, out bool isSBE, out bool isDemo, out bool SupportPackage1, out int appTypes)
        {
            // Defaults are set first because every out parameter must be assigned. A failure
            // part-way through leaves these defaults, plus any values already decoded, in place.
            expDate = DateTime.Now.Date;
            isSBE = true;
            isDemo = true;
            SupportPackage1 = false;
            appTypes = 0x3;
            venName = "";

            try
            {
                int i, ii;
                // Indexed by digit, so the table where a character is found gives back the digit
                // it replaced.
                char[][] digits = { zero, one, two, three, four, five, six, seven, eight, nine };
                char[] array = serialValue.ToCharArray();
                for (i = 0; i < array.Length; i++)
                {
                    if (array[i] == '-')
                    {
                        array[i] = ' ';
                    }
                }
                for (i = 0; i < array.Length; i++)
                {
                    // Checks the same positions encryptSerial substituted. A character found in no
                    // table is left unchanged and later makes the number conversion fail.
                    if (i > 1 && i != 4 && i != 7)
                    {
                        bool found = false;
                        for (int d = 0; d < digits.Length && !found; d++)
                        {
                            for (ii = 0; ii < digits[d].Length; ii++)
                            {
                                if (array[i] == digits[d][ii])
                                {
                                    array[i] = (char)('0' + d);
                                    found = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                // Reorders positions 7, 0, 4 and 1 back into venue characters 0 to 3.
                venName = array[7].ToString() + array[0].ToString() + array[4].ToString() + array[1].ToString();
                // The year is "20" followed by positions 2-3; month and day come from 5-6 and 8-9.
                // An impossible date throws into the catch.
                expDate = new DateTime(Convert.ToInt32("20" + array[2].ToString() + array[3].ToString())
                        , Convert.ToInt32(array[5].ToString() + array[6].ToString())
                        , Convert.ToInt32(array[8].ToString() + array[9].ToString()));
                // Positions 10-11 minus the day decide the edition: 6 means demo (which implies
                // SBE), 5 means SBE and anything else leaves both false. On day 7, "13" decodes as
                // demo, "12" as full SBE and "10" as neither.
                isDemo = (Convert.ToInt32(array[cLen].ToString() + array[11].ToString()) - 6 == expDate.Day);
                if (isDemo)
                {
                    isSBE = true;
                }
                else
                {
                    isSBE = (Convert.ToInt32(array[cLen].ToString() + array[11].ToString()) - 5 == expDate.Day);
                }
                // Support is present only when positions 12-13 equal the day plus 4.
                SupportPackage1 = (Convert.ToInt32(array[12].ToString() + array[13].ToString()) - 4 == expDate.Day);
                // Positions 14-17 minus the day give the application flags. A serial shorter than
                // 18 characters throws here and leaves appTypes at its default.
                appTypes = Convert.ToInt32(array[14].ToString() + array[15].ToString()
                                            + array[16].ToString() + array[17].ToString()) - expDate.Day;
            }
            catch
            {
            }
        }

        public bool checkSerial(String registration, String venueName, int numberOfreservations)
        {
           
            try
            {
                String vName = "";
                bool isSBE = true;
                bool isDemo = true;
                bool SupportPackage1 = false;
                int appTypes = 0x3;
                DateTime dt = DateTime.Now.Date;
            
                // decryptSerial never throws, so a malformed registration comes back with the
                // defaults: today's date, demo true and an empty venue name.
                decryptSerial(registration, out dt, out vName, out isSBE, out isDemo, out SupportPackage1, out appTypes);
                // These checks use local time and return true before any decoded value is
                // examined: from 15 December to 15 January, on Saturdays and Sundays, and before
                // 09:00 or from 16:00.
                if (DateTime.Now.Month == 12 && DateTime.Now.Day >= 15)
                {
                    return true;
                }
                if (DateTime.Now.Month == 1 && DateTime.Now.Day <= 15)
                {
                    return true;
                }
                if (DateTime.Now.DayOfWeek == DayOfWeek.Saturday || DateTime.Now.DayOfWeek == DayOfWeek.Sunday)
                {
                    return true;
                }
                if (DateTime.Now.Hour < 9 || DateTime.Now.Hour >= 16)
                {
                    return true;
                }
                // Demo serials are refused above 60 reservations; exactly 60 is still accepted.
                if (isDemo)
                {
                    if (numberOfreservations > 60)
                    {
                        return false;
                    }
                }
                // A serial that expires today still passes; only dates before today fail.
                if (dt.Date < DateTime.Now.Date)
                {
                    return false;
                }
                // The decoded four characters must exactly equal the first four of venueName, with
                // case counting. A venue name shorter than four characters throws and returns
                // false. A malformed registration also fails here, because its decoded venue name
                // is empty.
                if (vName != venueName.Substring(0, 4))
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
