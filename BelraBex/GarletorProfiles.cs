/*
 * Static data access for profiles: classes in GarletorProfileClasses, instances of each class in
 * GarletorProfileInstances, and the links between contacts and instances in
 * SxContactProfileInstance. Each method opens its own connection from GarletorDB.newConnection,
 * runs one or two statements and closes the connection again. The load methods clear the caller's
 * ArrayList and then fill it, returning true only when at least one row was read. Inserts take
 * their new keys from GarletorSequence.getNextValue on the same open connection.
 * saveInstanceValues compares the link lists before and after an edit to decide which rows to
 * insert and which to delete.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using JalvaVel;
namespace BelraBex
{
	public class GarletorProfiles
	{

        /// <summary>
        /// One row of GarletorProfileClasses. mEnableMulti holds the MultipleSelect column.
        /// </summary>
        public class profileClass
        {
            public string mName;
            public int mID;
            public bool mEnableMulti;
        }

        /// <summary>
        /// One row of GarletorProfileInstances.
        /// </summary>
        public class profileInstance
        {
            public string mName;
            public int mID;
        }


        /// <summary>
        /// Load classes
        /// </summary>
        public static bool loadClasses(ArrayList classes)
        {
            // Stays false when the table is empty, so callers can tell "no classes" from a filled
            // list.
            bool retVal = false;
            profileClass thisObj;
            string queryStr;

            OleDbConnection cn = GarletorDB.newConnection();

            // Cleared before the query runs, so the list never mixes old and new classes.
            classes.Clear();

            queryStr = "SELECT [Name], ProfileClassID, MultipleSelect " + 
                "FROM GarletorProfileClasses ORDER BY ProfileClassID";

            //Open connection
            cn.Open();

            //Create command and return executed datareader
            OleDbCommand cmd =
                new OleDbCommand(queryStr, cn);
            OleDbDataReader rdr = cmd.ExecuteReader();

            //Loop through data reader
            while (rdr.Read())
            {
                thisObj = new profileClass();

                thisObj.mName = rdr.IsDBNull(0) ? "" : rdr.GetString(0);
                // A null ID becomes -1 and a null MultipleSelect becomes false; the row is still
                // added.
                thisObj.mID = rdr.IsDBNull(1) ? -1 : GarletorDB.SQLGetId(rdr, 1);
                thisObj.mEnableMulti = rdr.IsDBNull(2) ? false : rdr.GetBoolean(2);

                //Add the objown object to the list.
                classes.Add(thisObj);
                retVal = true;

                //Next
            }
            //Close readers
            rdr.Close();
            cn.Close();
            //Return
            return retVal;

        }

        /// <summary>
        /// Load instances
        /// </summary>
        public static bool loadInstances(int classID, ArrayList instances)
        {
            bool retVal = false;
            profileInstance thisObj;
            string queryStr;

            OleDbConnection cn = GarletorDB.newConnection();

            instances.Clear();

            // There is no ORDER BY, so instances come back in whatever order the database returns
            // them.
            queryStr = "SELECT [Name], ProfileInstanceID " +
                "FROM GarletorProfileInstances WHERE ProfileClassID = " + classID.ToString();

            //Open connection
            cn.Open();

            //Create command and return executed datareader
            OleDbCommand cmd =
                new OleDbCommand(queryStr, cn);
            OleDbDataReader rdr = cmd.ExecuteReader();

            //Loop through data reader
            while (rdr.Read())
            {
                thisObj = new profileInstance();

                thisObj.mName = rdr.IsDBNull(0) ? "" : rdr.GetString(0);
                thisObj.mID = rdr.IsDBNull(1) ? -1 : GarletorDB.SQLGetId(rdr, 1);

                //Add the objown object to the list.
                instances.Add(thisObj);
                retVal = true;

                //Next
            }
            //Close readers
            rdr.Close();
            cn.Close();
            //Return
            return retVal;

        }

        /// <summary>
        /// Load instance name
        /// </summary>
        public static string loadInstanceName(string instanceID)
        {
            string queryStr;
            string retVal = "";

            OleDbConnection cn = GarletorDB.newConnection();

            queryStr = "SELECT [Name] " +
                "FROM GarletorProfileInstances WHERE ProfileInstanceID = ?";

            //Open connection
            cn.Open();

            //Create command and return executed datareader
            OleDbCommand cmd =
                new OleDbCommand(queryStr, cn);
            // instanceID is parsed with Convert.ToInt32, so text that is not numeric throws a
            // FormatException before the query runs.
            cmd.Parameters.Add("ProfileInstanceID", OleDbType.Integer).Value = GarletorDB.SQLSetIdParm(Convert.ToInt32(instanceID));
            OleDbDataReader rdr = cmd.ExecuteReader();

            //Loop through data reader
            while (rdr.Read())
            {
                // If several rows match, the last one read wins; with no match the result stays an
                // empty string.
                retVal = rdr.IsDBNull(0) ? "" : rdr.GetString(0);
            }
            //Close readers
            rdr.Close();
            cn.Close();
            //Return
            return retVal;

        }

        /// <summary>
        /// Load instance values
        /// </summary>
        public static bool loadInstanceValues(int contactID, ArrayList instances)
        {
            bool retVal = false;
            string queryStr;
            int linkID;

            OleDbConnection cn = GarletorDB.newConnection();

            instances.Clear();

            queryStr = "SELECT ProfileInstanceID FROM SxContactProfileInstance " +
                "WHERE ContactID = " + contactID.ToString();

            //Open connection
            cn.Open();

            //Create command and return executed datareader
            OleDbCommand cmd =
                new OleDbCommand(queryStr, cn);
            OleDbDataReader rdr = cmd.ExecuteReader();

            //Loop through data reader
            while (rdr.Read())
            {
                // Adds boxed ints to the list, with -1 for a null ID. saveInstanceValues expects
                // this same form for its old list.
                linkID = rdr.IsDBNull(0) ? -1 : GarletorDB.SQLGetId(rdr, 0);

                //Add the objown object to the list.
                instances.Add(linkID);
                retVal = true;

                //Next
            }
            //Close readers
            rdr.Close();
            cn.Close();
            //Return
            return retVal;

        }


        /// <summary>
        /// Returns true when at least one class row was updated. The name is sent as a parameter,
        /// while the ID is placed in the SQL text.
        /// </summary>
        public static bool class_Rename(int classID, string name)
        {
            bool retVal = false;
            string queryStr;
            OleDbCommand cmd;

            //DBaccess items
            OleDbConnection cn = GarletorDB.newConnection();

            //Open Connection
            cn.Open();

            //Build query
            queryStr = "UPDATE GarletorProfileClasses SET [Name] = ? WHERE ProfileClassID = " + classID.ToString();

            //Create command
            cmd = new OleDbCommand(queryStr, cn);
            // OLE DB binds the ? markers by position, so the parameter name has no effect on which
            // column gets the value.
            cmd.Parameters.Add("[Name]", OleDbType.VarChar).Value = name;

            //Execute Update
            retVal = (cmd.ExecuteNonQuery() > 0);

            //Close connection
            cn.Close();

            return retVal;

        }

        /// <summary>
        /// Sets the MultipleSelect flag that loadClasses reads into mEnableMulti; returns true if a
        /// row changed.
        /// </summary>
        public static bool class_ChangeMulti(int classID, bool multi)
        {
            bool retVal = false;
            string queryStr;
            OleDbCommand cmd;

            //DBaccess items
            OleDbConnection cn = GarletorDB.newConnection();

            //Open Connection
            cn.Open();

            //Build query
            queryStr = "UPDATE GarletorProfileClasses SET MultipleSelect = ? WHERE ProfileClassID = " + classID.ToString();

            //Create command
            cmd = new OleDbCommand(queryStr, cn);
            cmd.Parameters.Add("MultipleSelect", OleDbType.Boolean).Value = multi;

            //Execute Update
            retVal = (cmd.ExecuteNonQuery() > 0);

            //Close connection
            cn.Close();

            return retVal;

        }

        /// <summary>
        /// Works like class_Rename but on GarletorProfileInstances; returns true when a row was
        /// updated.
        /// </summary>
        public static bool instance_Rename(int instanceID, string name)
        {
            bool retVal = false;
            string queryStr;
            OleDbCommand cmd;

            //DBaccess items
            OleDbConnection cn = GarletorDB.newConnection();

            //Open Connection
            cn.Open();

            //Build query
            queryStr = "UPDATE GarletorProfileInstances SET [Name] = ? WHERE ProfileInstanceID = " + instanceID.ToString();

            //Create command
            cmd = new OleDbCommand(queryStr, cn);
            cmd.Parameters.Add("[Name]", OleDbType.VarChar).Value = name;

            //Execute Update
            retVal = (cmd.ExecuteNonQuery() > 0);

            //Close connection
            cn.Close();

            return retVal;

        }


        /// <summary>
        /// Applies the difference between two lists of instance IDs for a contact. With old {1,2}
        /// and new {2,3}, it inserts a link for 3, deletes the link for 1 and leaves 2 alone.
        /// </summary>
        public static bool saveInstanceValues(int contactID, ArrayList oldInstances, ArrayList newInstances)
        {
            bool retVal = false;
            string queryStr;
            Int32 seqVal;

            OleDbCommand cmd;

            //DBaccess items
            OleDbConnection cn = GarletorDB.newConnection();

            // Each element is unboxed to int, so both lists must hold boxed ints. Contains
            // compares them by value.
            foreach (int index in newInstances)
            {
                if (!oldInstances.Contains(index))
                {
                    //New id.  Add record
                    cn.Open();
                    //Additional
                    seqVal = GarletorSequence.getNextValue(cn, "SxContactProfileInstance");
                    // A negative sequence value skips the insert for that ID, and the loop goes on
                    // with the next ID.
                    if (seqVal >= 0)
                    {
                        queryStr = "INSERT INTO SxContactProfileInstance (LinkID, ContactID, ProfileInstanceID) " +
                            " VALUES (?,?,?)";
                        cmd = new OleDbCommand(queryStr, cn);
                        cmd.Parameters.Add("LinkID", OleDbType.Integer).Value = GarletorDB.SQLSetIdParm(seqVal);
                        cmd.Parameters.Add("ContactID", OleDbType.Integer).Value = GarletorDB.SQLSetIdParm(contactID);
                        cmd.Parameters.Add("ProfileInstanceID", OleDbType.Integer).Value = GarletorDB.SQLSetIdParm(index);
                        retVal = cmd.ExecuteNonQuery() > 0;
                    }
                    cn.Close();
                }
            }
            // Deletes run after all inserts, and each one opens and closes the connection again.
            foreach (int index in oldInstances)
            {
                if (!newInstances.Contains(index))
                {
                    //Removed id.  Remove record
                    cn.Open();

                    queryStr = "DELETE FROM SxContactProfileInstance WHERE ContactID = " + contactID.ToString() +
                        " AND ProfileInstanceID = " + index.ToString();
                    cmd = new OleDbCommand(queryStr, cn);
                    retVal = cmd.ExecuteNonQuery() > 0;

                    cn.Close();
                }
            }
            // Reflects only the last statement run, and is false when the two lists hold the same
            // IDs.
            return retVal;

        }

        /// <summary>
        /// Removes the instance's contact links first and then the instance row, each on its own
        /// open and close of the same connection.
        /// </summary>
        public static bool instance_Delete(int instanceID)
        {
            bool retVal = false;
            string queryStr;

            OleDbCommand cmd;

            //DBaccess items
            OleDbConnection cn = GarletorDB.newConnection();

            //Open Connection
            cn.Open();

            //Build query
            queryStr = "DELETE FROM SxContactProfileInstance WHERE ProfileInstanceID = " + instanceID.ToString();

            //Create command
            cmd = new OleDbCommand(queryStr, cn);

            //Execute Update
            retVal = (cmd.ExecuteNonQuery() > 0);


            //Close connection
            cn.Close();
            // The same connection object is reopened for the second delete.
            cn.Open();

            //Build query
            queryStr = "DELETE FROM GarletorProfileInstances WHERE ProfileInstanceID = " + instanceID.ToString();

            //Create command
            cmd = new OleDbCommand(queryStr, cn);

            //Execute Update
            retVal = (cmd.ExecuteNonQuery() > 0);

            //Close connection
            cn.Close();

            // Only the second delete decides the result, so it is true when the instance row
            // itself was removed.
            return retVal;
        }

        /// <summary>
        /// Deletes only the class row; any instance or link rows that refer to the class are not
        /// touched here.
        /// </summary>
        public static bool class_Delete(int classID)
        {
            bool retVal = false;
            string queryStr;
            OleDbCommand cmd;

            //DBaccess items
            OleDbConnection cn = GarletorDB.newConnection();

            //Open Connection
            cn.Open();

            //Build query
            queryStr = "DELETE FROM GarletorProfileClasses WHERE ProfileClassID = " + classID.ToString();

            //Create command
            cmd = new OleDbCommand(queryStr, cn);

            //Execute Update
            retVal = (cmd.ExecuteNonQuery() > 0);

            //Close connection
            cn.Close();

            return retVal;

        }

        /// <summary>
        /// The new id comes from GarletorSequence on the same open connection. MultipleSelect is
        /// left to the table default.
        /// </summary>
        public static bool insertClass(string name)
        {
            bool retVal = false;
            Int32 seqVal;
            string queryStr;

            OleDbCommand cmd;

            //DBaccess items
            OleDbConnection cn = GarletorDB.newConnection();

            //Open Connection
            cn.Open();

            //Additional
            seqVal = GarletorSequence.getNextValue(cn, "GarletorProfileClasses");
            // A negative sequence value means no row is inserted and false is returned.
            if (seqVal >= 0)
            {
                queryStr = "INSERT INTO GarletorProfileClasses (ProfileClassID, [Name]) " +
                    " VALUES (?,?)";
                cmd = new OleDbCommand(queryStr, cn);
                cmd.Parameters.Add("ProfileClassID", OleDbType.Integer).Value = GarletorDB.SQLSetIdParm(seqVal);
                cmd.Parameters.Add("[Name]", OleDbType.VarChar).Value = name;
                retVal = cmd.ExecuteNonQuery() > 0;
            }
            cn.Close();
            return retVal;

        }

        /// <summary>
        /// Gets a new instance ID from the sequence on the open connection and inserts it under the
        /// given class.
        /// </summary>
        public static bool insertInstance(string name, int classID)
        {
            bool retVal = false;
            Int32 seqVal;
            string queryStr;

            OleDbCommand cmd;

            //DBaccess items
            OleDbConnection cn = GarletorDB.newConnection();

            //Open Connection
            cn.Open();

            //Additional
            seqVal = GarletorSequence.getNextValue(cn, "GarletorProfileInstances");
            // As in insertClass, a negative sequence value skips the insert and returns false.
            if (seqVal >= 0)
            {
                queryStr = "INSERT INTO GarletorProfileInstances (ProfileInstanceID, [Name], ProfileClassID) " +
                    " VALUES (?,?,?)";
                cmd = new OleDbCommand(queryStr, cn);
                cmd.Parameters.Add("ProfileInstanceID", OleDbType.Integer).Value = GarletorDB.SQLSetIdParm(seqVal);
                cmd.Parameters.Add("[Name]", OleDbType.VarChar).Value = name;
                cmd.Parameters.Add("ProfileClassID", OleDbType.Integer).Value = GarletorDB.SQLSetIdParm(classID);

                retVal = cmd.ExecuteNonQuery() > 0;
            }
            cn.Close();
            return retVal;

        }
    }
}
