/*
 * Fills the lookup list from the GarletorContactTypes table, building one GarletorContactType per
 * row with its data and display flags. The inherited list property calls this load the first time
 * it is read.
 */
using System.Data.OleDb;

namespace BelraBex
{
	/// <summary>
	/// Summary description for GarletorContactTypes.
	/// </summary>
	public class GarletorContactTypes : GarletorLookupList
	{
        public GarletorContactTypes()
        {
        }

        protected override void load()
        {
            string sql;
            int nRows=0;
            OleDbConnection dbConn = JalvaVel.GarletorDB.newConnection();
            dbConn.Open();
            nRows = JalvaVel.GarletorDB.countRows("GarletorContactTypes","");
            // The array is sized from this row count, and each row is then stored at its own index
            // i, so the count and the rows read must agree.
            this.initialize(typeof(GarletorContactType),nRows);
            sql = "SELECT ContactTypeID, Name, DataFlag, DisplayFlag "
                        + " FROM GarletorContactTypes";

            OleDbCommand dbComm = new OleDbCommand(sql,dbConn);
            OleDbDataReader reader = dbComm.ExecuteReader();
            int i = 0;
            while(reader.Read())
            {
                this.setValue(new GarletorContactType(JalvaVel.GarletorDB.SQLGetId(reader,0),
                                            reader.GetString(1),
                                            reader.GetInt32(2),
                                            reader.IsDBNull(3)?0:reader.GetInt32(3)),
                            i);
                i++;
            }
            reader.Close();
            dbConn.Close();
        }
	}
}
