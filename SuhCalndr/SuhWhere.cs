using System;

namespace SuhCalndr
{
    /// <summary>
    /// A place in the booking chart and what is asked of it: a room (or only a room type), the stay's dates
    /// and times, the folio and contact, and mRetval, what the host is to do (0 nothing, 1 open the
    /// reservation, 3 the room's statuses, 4 raise a quote).
    /// </summary>
    public struct SuhWhere
    {
        public int mRetval;
        public int mFolio;
        public int mRmID;
        public int mRmTypeID;
        public int mContactID;
        public DateTime mDateArr;
        public DateTime mDateDep;
        public string mRmName;
        public string mRmTypeName;
        public string mDesc;
        public string mRmDesc;
        public string mStartTime;
        public string mEndTime;
        public bool mIs24Hour;
    }
}
