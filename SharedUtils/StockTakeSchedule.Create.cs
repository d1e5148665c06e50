/*
 * Handles the create action of the stock-take schedule dialog. It checks that a storage area is
 * chosen, then inserts an active, uncompleted schedule row for that area and the picked date. On
 * success it sets mStorageAreaID, mScheduleID and mDoReload, logs an activity and closes the form;
 * on failure it leaves those fields untouched.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace SharedUtils
{
    public partial class StockTakeSchedule
    {
        /// <summary>
        /// Saves a new active schedule for the chosen storage area and date, numbered after the
        /// highest one, and closes with its IDs for the caller to reload.
        /// </summary>
        private void CreateButton_Click(object sender, EventArgs e)
        {
            // The type test also rejects a null selection, so the cast below cannot fail.
            if (!(StorageAreaComboBox.SelectedItem is SdlCache.ComboStruct))
            {
                MessageBox.Show(this, "Please select a storage area !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Taking .Date drops the time of day, so the stored date always has a midnight time.
            JalvaVel.LordaliaWCF.StockTakeSchedule lSchedule = new JalvaVel.LordaliaWCF.StockTakeSchedule
            {
                StorageAreaID = ((SdlCache.ComboStruct)StorageAreaComboBox.SelectedItem).mID,
                ScheduleDate = ScheduleDatePicker.Value.Date
            };
            // The ID is computed inside the INSERT: ISNULL gives 1 on an empty table, and a
            // highest ID of 7 gives 8.
            string sql = "INSERT INTO SdlStockSchedule (ScheduleID, IsActive, StorageAreaID, ScheduledDateTime, IsCompleted) "
                       + "SELECT ISNULL(MAX(ScheduleID), 0) + 1, @IsActive, @StorageAreaID, @ScheduleDate, @IsCompleted FROM SdlStockSchedule";
            List<DBParam> lParams = new List<DBParam>
            {
                new DBParam { Name = "@IsActive", DBType = SqlDbType.Bit, Value = true },
                new DBParam { Name = "@StorageAreaID", DBType = SqlDbType.Int, Value = lSchedule.StorageAreaID },
                new DBParam { Name = "@ScheduleDate", DBType = SqlDbType.DateTime, Value = lSchedule.ScheduleDate },
                new DBParam { Name = "@IsCompleted", DBType = SqlDbType.Bit, Value = false }
            };
            // A result of zero or less counts as failure.
            if (SdlDB.DBServer.SetDataSet2(sql, lParams) <= 0)
            {
                MessageBox.Show(this, "Could not create the stock take schedule !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            mStorageAreaID = lSchedule.StorageAreaID;
            // The INSERT result is only a count, so the new ID is looked up afterwards from
            // lSchedule.
            mScheduleID = getThisScheduleID(lSchedule);
            mDoReload = true;
            SdlDB.DBServer.AddActivity("User scheduled a stock take for " + SdlCache.GetStorageAreaName(mStorageAreaID) + " on " + lSchedule.ScheduleDate.ToString("dd/MM/yyyy"),
                                       ActivityCategory.StockTake, mScheduleID, SdlCache.ActiveUserID);
            Close();
        }
    }
}
