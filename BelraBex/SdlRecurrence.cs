using System;
using System.Data.OleDb;

namespace BelraBex
{
	/// <summary>
	/// Repeat rule for one task, stored as one row of SdTaskRecurrences, with methods to find the
	/// first and following due dates.
	/// </summary>
	public class SdlRecurrence
	{
		public enum RecurrenceType { Daily=1, Weekly, Monthly, Yearly};
		public enum OffsetType { First=0, Second, Third, Forth, Last};
		public enum DayType { Sunday=0, Monday, Tuesday, Wednesday, Thursday, Friday, Saturday};

		//the start and end dates of the recurrence
		private DateTime mStartDate = DateTime.Now;
		private DateTime mEndDate = DateTime.Now;

		//the type of recurrence, from the enum above
		private RecurrenceType mType = RecurrenceType.Daily;
		private OffsetType mOffsetType = OffsetType.First;

		//whether the recurrence is considered fixed or not
		private bool mFixed = false;

		//the interval (if needed), default 1
		private int mInterval = 1;

		//the offset, if we are recurring monthly or yearly, default 1
		private int mOffset = 1;

		//the month (Jan, Feb...) if we are recurring yearly, default 1 (Jan)
		private int mMonth = 1;

		//the day (Mon,... Sun) if we are in our "specific day of the week" version,
		//default is Monday
		private DayType mDayOfWeek = DayType.Monday;

		//if we are in our variable day of the week version then this array determines
		//whether or not we will perform our recurrences on that day
		private bool[] mDaysOfWeek = new bool[7];
		

		private int mTaskID = -1;
		private int mRecurrenceID = -1;
		private bool mToSave = false;
		private bool mActive = false;
		private bool mBinded = false;

		public SdlRecurrence(int taskID)
		{
			mTaskID = taskID;
		}
		public SdlRecurrence(int taskID, int recurrenceID)
		{
			mTaskID = taskID;
			mRecurrenceID = recurrenceID;
		}
		public bool Active{get{return mActive;} set{mActive = value;}}
		public bool IsBinded{get{return mBinded;} set{mBinded = value;}}
		public int RecurrenceID{get{return mRecurrenceID;} set{mRecurrenceID = value;}}
		public int TaskID{get{return mTaskID;} set{mTaskID = value;}}
		public bool ToSave{get{return mToSave;} set{mToSave = value;}}
		public DateTime StartDate {get{return mStartDate;} set{mStartDate = value;}}
		public DateTime EndDate {get{return mEndDate;} set{mEndDate = value;}}
		public RecurrenceType Type {get{return mType;} 
									set{mType = value;}}
		public int OffsetTypeProperty {get{return (int)mOffsetType;} 
									   set{mOffsetType = (OffsetType)value;}}
		public int Interval {get{return mInterval;} set{mInterval = value;}}
		public int Offset {get{return mOffset;} set{mOffset = value;}}
		/// <summary>
		/// Exposed zero-based and stored one-based: setting 0 stores 1 (January), and the stored
		/// value is what the date logic and database use.
		/// </summary>
		public int Month{get{return mMonth - 1;} set{mMonth = value + 1;}}
		public int DayOfWeek {get{return (int)mDayOfWeek;} 
							  // Picking a single day also clears every other checked day, so only
							  // that day stays set.
							  set{mDayOfWeek = (DayType)value;
								for(int i = 0; i < 7; i++)
									mDaysOfWeek[i] = false;
								mDaysOfWeek[value] = true;}}
		public bool SundayChecked {get{return mDaysOfWeek[(int)(DayType.Sunday)];} 
								   set{mDaysOfWeek[(int)DayType.Sunday] = value;}}
		public bool MondayChecked {get{return mDaysOfWeek[(int)DayType.Monday];} 
								   set{mDaysOfWeek[(int)DayType.Monday] = value;}}
		public bool TuesdayChecked {get{return mDaysOfWeek[(int)DayType.Tuesday];} 
								    set{mDaysOfWeek[(int)DayType.Tuesday] = value;}}
		public bool WednesdayChecked {get{return mDaysOfWeek[(int)DayType.Wednesday];} 
									  set{mDaysOfWeek[(int)DayType.Wednesday] = value;}}
		public bool ThursdayChecked {get{return mDaysOfWeek[(int)DayType.Thursday];} 
									 set{mDaysOfWeek[(int)DayType.Thursday] = value;}}
		public bool FridayChecked{get{return mDaysOfWeek[(int)DayType.Friday];} 
								   set{mDaysOfWeek[(int)DayType.Friday] = value;}}
		public bool SaturdayChecked {get{return mDaysOfWeek[(int)DayType.Saturday];} 
									 set{mDaysOfWeek[(int)DayType.Saturday] = value;}}
		public bool Fixed {get{return mFixed;} set{mFixed = value;}}
		public bool NotFixed {get{return !mFixed;} set{mFixed = !value;}}

		/// <summary>
		/// Commits the data in this Recurrence to the database, returns
		/// true if the operation succeeds.
		/// </summary>
		public bool save()
		{
			bool toRet = false;
			OleDbConnection myCon = JalvaVel.SdlDB.newConnection();
			myCon.Open();

			//We're updating
			if(mRecurrenceID > -1)
			{
				
                string sql = "UPDATE SdTaskRecurrences SET "+
                            "StartDate = ?, "+
                            "EndDate = ?, "+
                            "RecurrenceType = ?, "+
                            "OffsetType = ?, "+
                            "Fixed = ?, "+
                            "IntervalLength = ?, "+
                            "Offset = ?, "+
                            "SelectedMonth = ?, "+
                            "DayOfWeek = ?, "+
                            "MondayChecked = ?, "+
                            "TuesdayChecked = ?, "+
                            "WednesdayChecked = ?, "+
                            "ThursdayChecked = ?, "+
                            "FridayChecked = ?, "+
                            "SaturdayChecked = ?, "+
                            "SundayChecked = ?, "+
                            "TaskID = ?, "+
                            "RecurrenceID = ? "+
                            " WHERE " +
                            " RecurrenceID = " + mRecurrenceID.ToString();

				OleDbCommand comm = new OleDbCommand(sql, myCon);
                // OLE DB binds parameters by position, so the order they are added must match the
                // order of the ? marks in the SQL.
                comm.Parameters.Add("StartDate", OleDbType.Date).Value = mStartDate;
				comm.Parameters.Add("EndDate", OleDbType.Date).Value = mEndDate;
				comm.Parameters.Add("RecurrenceType", OleDbType.Integer).Value = mType;
				comm.Parameters.Add("OffsetType", OleDbType.Integer).Value = mOffsetType;
				comm.Parameters.Add("Fixed", OleDbType.Boolean).Value = mFixed;
				comm.Parameters.Add("IntervalLength", OleDbType.Integer).Value = mInterval;
				comm.Parameters.Add("Offset", OleDbType.Integer).Value = mOffset;
				comm.Parameters.Add("SelectedMonth", OleDbType.Integer).Value = mMonth;
				comm.Parameters.Add("DayOfWeek", OleDbType.Integer).Value = mDayOfWeek;
				comm.Parameters.Add("MondayChecked", OleDbType.Boolean).Value = mDaysOfWeek[(int)DayType.Monday];
				comm.Parameters.Add("TuesdayChecked", OleDbType.Boolean).Value = mDaysOfWeek[(int)DayType.Tuesday];
				comm.Parameters.Add("WednesdayChecked", OleDbType.Boolean).Value = mDaysOfWeek[(int)DayType.Wednesday];
				comm.Parameters.Add("ThursdayChecked", OleDbType.Boolean).Value = mDaysOfWeek[(int)DayType.Thursday];
				comm.Parameters.Add("FridayChecked", OleDbType.Boolean).Value = mDaysOfWeek[(int)DayType.Friday];
				comm.Parameters.Add("SaturdayChecked", OleDbType.Boolean).Value = mDaysOfWeek[(int)DayType.Saturday];
				comm.Parameters.Add("SundayChecked", OleDbType.Boolean).Value = mDaysOfWeek[(int)DayType.Sunday];
				comm.Parameters.Add("TaskID", OleDbType.Integer).Value = JalvaVel.SdlDB.SQLSetIdParm(mTaskID);
				comm.Parameters.Add("RecurrenceID", OleDbType.Integer).Value = JalvaVel.SdlDB.SQLSetIdParm(mRecurrenceID);
				toRet = (comm.ExecuteNonQuery() > 0);
			}
			//we're inserting
			else if((mRecurrenceID = SdlSequence.getNextValue(myCon, "SdTaskRecurrences")) >= 0)
			{
				string sql = "INSERT INTO SdTaskRecurrences (" +
							"StartDate, " +
							"EndDate, " +
							"RecurrenceType, " +
							"OffsetType, " +
							"Fixed, " +
							"IntervalLength, " +
							"Offset, " +
							"SelectedMonth, " +
							"DayOfWeek, " +
							"MondayChecked, " +
							"TuesdayChecked, " +
							"WednesdayChecked, " +
							"ThursdayChecked, " +
							"FridayChecked, " +
							"SaturdayChecked, " +
							"SundayChecked, " +
							"TaskID, " +
							"RecurrenceID) " +
							" VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)";

				OleDbCommand comm = new OleDbCommand(sql, myCon);
                comm.Parameters.Add("StartDate", OleDbType.Date).Value = mStartDate;
                comm.Parameters.Add("EndDate", OleDbType.Date).Value = mEndDate;
				comm.Parameters.Add("RecurrenceType", OleDbType.Integer).Value = mType;
				comm.Parameters.Add("OffsetType", OleDbType.Integer).Value = mOffsetType;
				comm.Parameters.Add("Fixed", OleDbType.Boolean).Value = mFixed;
				comm.Parameters.Add("IntervalLength", OleDbType.Integer).Value = mInterval;
				comm.Parameters.Add("Offset", OleDbType.Integer).Value = mOffset;
				comm.Parameters.Add("SelectedMonth", OleDbType.Integer).Value = mMonth;
				comm.Parameters.Add("DayOfWeek", OleDbType.Integer).Value = mDayOfWeek;
				comm.Parameters.Add("MondayChecked", OleDbType.Boolean).Value = mDaysOfWeek[(int)DayType.Monday];
				comm.Parameters.Add("TuesdayChecked", OleDbType.Boolean).Value = mDaysOfWeek[(int)DayType.Tuesday];
				comm.Parameters.Add("WednesdayChecked", OleDbType.Boolean).Value = mDaysOfWeek[(int)DayType.Wednesday];
				comm.Parameters.Add("ThursdayChecked", OleDbType.Boolean).Value = mDaysOfWeek[(int)DayType.Thursday];
				comm.Parameters.Add("FridayChecked", OleDbType.Boolean).Value = mDaysOfWeek[(int)DayType.Friday];
				comm.Parameters.Add("SaturdayChecked", OleDbType.Boolean).Value = mDaysOfWeek[(int)DayType.Saturday];
				comm.Parameters.Add("SundayChecked", OleDbType.Boolean).Value = mDaysOfWeek[(int)DayType.Sunday];
				comm.Parameters.Add("TaskID", OleDbType.Integer).Value = JalvaVel.SdlDB.SQLSetIdParm(mTaskID);
				comm.Parameters.Add("RecurrenceID", OleDbType.Integer).Value = JalvaVel.SdlDB.SQLSetIdParm(mRecurrenceID);
				toRet = (comm.ExecuteNonQuery() > 0);
			}
			myCon.Close();
			return toRet;
		}


		/// <summary>
		/// Loads the state of this recurrence from the database, returns true if
		/// the operation succeeds.
		/// </summary>
		public bool load()
		{
			bool toRet = false;
			OleDbConnection myCon = JalvaVel.SdlDB.newConnection();

			if(mRecurrenceID > -1)
			{	
				string sql = "SELECT "+
							"StartDate, "+
							"EndDate, "+
							"RecurrenceType, "+
							"OffsetType, "+
							"Fixed, "+
							"IntervalLength, "+
							"Offset, " +
							"SelectedMonth, "+
							"DayOfWeek, "+
							"MondayChecked, "+
							"TuesdayChecked, "+
							"WednesdayChecked, "+
							"ThursdayChecked, "+
							"FridayChecked, "+
							"SaturdayChecked, "+
							"SundayChecked, "+
							"TaskID, "+
							"RecurrenceID " +
							" FROM SdTaskRecurrences WHERE " +
							" RecurrenceID = " + 
							mRecurrenceID.ToString();
						
				myCon.Open();
				OleDbCommand comm = new OleDbCommand(sql, myCon);
				OleDbDataReader reader = comm.ExecuteReader();
				if(reader.Read())
				{
					// Null columns fall back to the same defaults the fields start with, except
					// dates, which become the current time.
					mStartDate = reader.IsDBNull(0) ? DateTime.Now : reader.GetDateTime(0);
					mEndDate = reader.IsDBNull(1) ? DateTime.Now : reader.GetDateTime(1);
					mType = (RecurrenceType)(reader.IsDBNull(2)? 
						1 : reader.GetInt32(2));
					mOffsetType = (OffsetType)(reader.IsDBNull(3)? 
						0 : reader.GetInt32(3));
					mFixed = reader.IsDBNull(4)? 
						false : reader.GetBoolean(4);
					mInterval = reader.IsDBNull(5)? 
						1 : reader.GetInt32(5);
					mOffset = reader.IsDBNull(6)? 
						1 : reader.GetInt32(6);
					mMonth = reader.IsDBNull(7)? 
						1 : reader.GetInt32(7);
					mDayOfWeek = (DayType)(reader.IsDBNull(8)? 
						1 : reader.GetInt32(8));
					mDaysOfWeek[(int)DayType.Monday] = reader.IsDBNull(9) ? 
						false : reader.GetBoolean(9);
					mDaysOfWeek[(int)DayType.Tuesday] = reader.IsDBNull(10) ? 
						false : reader.GetBoolean(10);
					mDaysOfWeek[(int)DayType.Wednesday] = reader.IsDBNull(11) ? 
						false : reader.GetBoolean(11);
					mDaysOfWeek[(int)DayType.Thursday] = reader.IsDBNull(12) ? 
						false : reader.GetBoolean(12);
					mDaysOfWeek[(int)DayType.Friday] = reader.IsDBNull(13) ? 
						false : reader.GetBoolean(13);
					mDaysOfWeek[(int)DayType.Saturday] = reader.IsDBNull(14) ? 
						false : reader.GetBoolean(14);
					mDaysOfWeek[(int)DayType.Sunday] = reader.IsDBNull(15) ? 
						false : reader.GetBoolean(15);
					// Task and recurrence ids keep their current values when the column is null.
					mTaskID = reader.IsDBNull(16) ? 
						mTaskID : JalvaVel.SdlDB.SQLGetId(reader, 16);
					mRecurrenceID = reader.IsDBNull(17) ? 
						mRecurrenceID : JalvaVel.SdlDB.SQLGetId(reader, 17);
					toRet = (true);
				}
				reader.Close();
				myCon.Close();
			}
			return toRet;
		}

		public bool delete()
		{
			bool toRet = false;
			OleDbConnection myCon = JalvaVel.SdlDB.newConnection();
			myCon.Open();

			//it's an old recurrence
			if(mRecurrenceID > -1)
			{
				string sql = "DELETE FROM " +
					" SdTaskRecurrences WHERE " +
					"RecurrenceID = " + mRecurrenceID.ToString();

				OleDbCommand comm = new OleDbCommand(sql, myCon);
				toRet = (comm.ExecuteNonQuery() > 0);
			}
			myCon.Close();
			return toRet;
		}

		/// <summary>
		/// Adds the days left in the month plus one, e.g. 15 January: 31 - 15 + 1 = 17 days gives 1
		/// February; the time of day is kept.
		/// </summary>
		DateTime firstDayOfNextMonth(DateTime date)
		{
			return date.AddDays(DateTime.DaysInMonth(date.Year, date.Month) - date.Day + 1);
		}

		DateTime firstDayOfMonth(DateTime date)
		{
			return new DateTime(date.Year, date.Month, 1);
		}

		DateTime lastDayOfMonth(DateTime date)
		{
			return new DateTime(date.Year, date.Month, 
						DateTime.DaysInMonth(date.Year, date.Month));
		}


		/// <summary>
		/// Steps back to the Sunday of the same week, as DayOfWeek counts Sunday as 0.
		/// </summary>
		DateTime firstDayOfWeek(DateTime date)
		{
			return date.AddDays(-1*((int)(date.DayOfWeek)));
		}

		/// <summary>
		/// Finds the Nth checked weekday starting from tmp, which callers set to the first of a
		/// month. Each earlier offset finds a checked day and steps one past it before falling
		/// through, so Second passes one match then finds the next. With no day checked, each
		/// search stops after 7 steps.
		/// </summary>
		DateTime findDayInMonth(DateTime tmp)
		{
			int cnt = 0;

			switch(mOffsetType)
			{
				case OffsetType.Last:
					// Last searches backwards from the month's final day instead.
					tmp = lastDayOfMonth(tmp);
					for(cnt = 0; (cnt < 7) && !mDaysOfWeek[(int)(tmp.DayOfWeek)]; 
						tmp = tmp.AddDays(-1)) cnt++;
					break;
				case OffsetType.Forth:
					for(cnt = 0; (cnt < 7) && !mDaysOfWeek[(int)(tmp.DayOfWeek)]; 
						tmp = tmp.AddDays(1)) cnt++;
					tmp = tmp.AddDays(1);
					goto case OffsetType.Third;
				case OffsetType.Third:
					for(cnt = 0; (cnt < 7) && !mDaysOfWeek[(int)(tmp.DayOfWeek)]; 
						tmp = tmp.AddDays(1)) cnt++;
					tmp = tmp.AddDays(1);
					goto case OffsetType.Second;
				case OffsetType.Second:
					for(cnt = 0; (cnt < 7) && !mDaysOfWeek[(int)(tmp.DayOfWeek)]; 
						tmp = tmp.AddDays(1)) cnt++;
					tmp = tmp.AddDays(1);
					goto case OffsetType.First;
				case OffsetType.First:
					for(cnt = 0; (cnt < 7) && !mDaysOfWeek[(int)(tmp.DayOfWeek)]; 
						tmp = tmp.AddDays(1)) cnt++;
					break;
			}
			return tmp;
		}

		public bool findFirstRecurrence(DateTime fromDate, out DateTime firstOccurrence)
		{
			bool toRet = false;
			DateTime tmp = fromDate;
			int cnt;


			switch(this.mType)
			{
				case RecurrenceType.Daily:
					firstOccurrence = fromDate;
					toRet = true;
					break;
				case RecurrenceType.Weekly:
					//find out how many days until the first true day of the week
					for(cnt = 0; (cnt < 7) && !mDaysOfWeek[(int)(tmp.DayOfWeek)]; 
						tmp = tmp.AddDays(1)) cnt++;
					firstOccurrence = tmp;
					// Fails when no weekday is checked, since the search then stops after 7 days.
					toRet = (cnt < 7) && 
						(firstOccurrence <= mEndDate);
					break;
				case RecurrenceType.Monthly:
					//if it's fixed then use the specific offset
					if(Fixed)
					{
						//if the offset day has already passed then roll over into the
						//next month
						if(tmp.Day > mOffset)
						{
							firstOccurrence = firstDayOfNextMonth(tmp).
										AddDays(mOffset-1);
						}
						else
						{
							firstOccurrence = firstDayOfMonth(tmp).AddDays(mOffset-1);
						}
						toRet = (firstOccurrence <= mEndDate);
						break;
					}

					//set it to the first day of our current month
					tmp = firstDayOfMonth(tmp);
					//check twice, as it is possible we are just too late for our first
					//month
					for(int i = 0; i < 2; i++)
					{
						tmp = findDayInMonth(tmp);

						if(tmp >= fromDate)
						{
							firstOccurrence = tmp;
							return firstOccurrence <= mEndDate;
						}

						tmp = firstDayOfNextMonth(tmp);
					}
					firstOccurrence = fromDate;
					break;
				case RecurrenceType.Yearly:	//We're in yearly, iterate until we have a
											//day that works
					if(fromDate.Month <= mMonth)
						tmp = new DateTime(fromDate.Year, mMonth, 1);
					else
						tmp = new DateTime(fromDate.Year + 1, 
											mMonth, 1);

					//if it's fixed then use the specific offset
					if(Fixed)
					{
						//if the offset day has already passed then roll over into the
						//next year
						if(fromDate.Month == mMonth && fromDate.Day > mOffset)
						{
							firstOccurrence = firstDayOfMonth(tmp).AddYears(1).
								AddDays(mOffset-1);
						}
						else
						{
							firstOccurrence = firstDayOfMonth(tmp).
												AddDays(mOffset-1);
						}
						toRet = (firstOccurrence <= mEndDate);
						break;
					}

					//set it to the first day of our current month
					tmp = firstDayOfMonth(tmp);
					//check twice, as it is possible we are just too late for our first
					//month
					for(int i = 0; i < 2; i++)
					{
						tmp = findDayInMonth(tmp);

						if(tmp >= fromDate)
						{
							firstOccurrence = tmp;
							return firstOccurrence <= mEndDate;
						}

						tmp = firstDayOfMonth(tmp).AddYears(1);
					}

					firstOccurrence = fromDate;
					break;
				default:
					firstOccurrence = fromDate;
					toRet = false;
					break;
			}

			return toRet;
		}

		public bool getNextRecurrence(DateTime last, out DateTime next)
		{
			DateTime tmp = last;
			next = last;
			switch(this.mType)
			{
				case RecurrenceType.Daily:	//for the daily case, we can either continue
											//adding days to the last date for simplicity
											//sake, or, set it to each day of the week, 
											//looking until we find the next true day
					if(!this.Fixed)
						next = last.AddDays(mInterval);
					else
					{
						// Fixed daily rules look at most 7 days ahead for a checked weekday; with
						// none checked, next stays equal to last.
						tmp = tmp.AddDays(1);
						for(int i = 0; i < 7; i++)
						{
							if(mDaysOfWeek[((int)tmp.DayOfWeek)])
							{
								next = tmp;
								break;
							}
							else
								tmp = tmp.AddDays(1);
						}
					}
					return next <= mEndDate;
				case RecurrenceType.Weekly:
					//first find the next day in our next week
					tmp = tmp.AddDays(1);
					// First tries the rest of the current week, up to Saturday, before jumping
					// whole weeks.
					for(int i = (int)(last.DayOfWeek) + 1; i <= 6; i++)
					{
						if(mDaysOfWeek[((int)tmp.DayOfWeek)])
						{
							next = tmp;
							return next <= mEndDate;
						}
						else
							tmp = tmp.AddDays(1);
					}
					//reset to Sunday of our starting week
					tmp = this.firstDayOfWeek(last);
					//advance the interval weeks
					tmp = tmp.AddDays(7 * mInterval);
					//look for our first day in this week
					for(int i = 0; i < 7 ; i++)
					{
						if(mDaysOfWeek[((int)tmp.DayOfWeek)])
						{
							next = tmp;
							return next <= mEndDate;
						}
						else
							tmp = tmp.AddDays(1);
					}
					//should never happen
					return false;
				case RecurrenceType.Monthly:
					if(mFixed)
					{
						// Uses the configured offset day but moves it to the month's end
						// when needed, e.g. offset 31 in February gives 28 or 29 February.
						next = last.AddDays(1 - last.Day).AddMonths(mInterval);
						next = next.AddDays(Math.Min(mOffset, DateTime.DaysInMonth(next.Year, next.Month)) - 1);
						return next <= mEndDate;
					}
					else
					{
						//figure out the first date of the next interval month
						tmp = firstDayOfMonth(last).AddMonths(mInterval);
						next = findDayInMonth(tmp);
						return next <= mEndDate;
					}
				case RecurrenceType.Yearly:	
					if(mFixed)
					{
						// Yearly rules always step one year; Interval is not used here.
						next = last.AddYears(1);
						return next <= mEndDate;
					}
					else
					{
						//figure out the first date of the next interval year
						tmp = firstDayOfMonth(last.AddYears(1));
						next = findDayInMonth(tmp);
						return next <= mEndDate;
					}
				default:
					return false;
			}
		}

	}
}
