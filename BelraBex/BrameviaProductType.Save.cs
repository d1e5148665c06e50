/*
 * Writes one product type to GarletorProductTypes through OleDb. An ID of 0 or below draws a new
 * ID from the GarletorProductTypes sequence and inserts; any other ID updates the matching row. It
 * returns false without touching the table when GarletorDB is not active, and rethrows failures
 * wrapped with the type's name.
 */
using System;
using System.Data.OleDb;
using JalvaVel;

namespace BelraBex
{
	public partial class BrameviaProductType
	{
		/// <summary>
		/// Inserts a new product type (ProductTypeID -1, which then takes the next GarletorProductTypes
		/// sequence value) or updates this one, in GarletorProductTypes.
		/// </summary>
		public bool save()
		{
			string sql;
			OleDbConnection conn = GarletorDB.newConnection();
			if (!GarletorDB.Active) return false;
			try
			{
				// The new ID is stored on the object before the insert runs, so a later save of
				// the same object takes the UPDATE branch.
				if (ProductTypeID <= 0)
				{
					ProductTypeID = GarletorSequence.getNextValue(conn, "GarletorProductTypes");
					sql = "INSERT INTO GarletorProductTypes (VenueID,IsActive,Name,Description,ProductTypeType,Is24Hours,IntBlocked,ImageIndex,ProductTypeID) VALUES (?,?,?,?,?,?,?,?,?)";
				}
				else
				{
					sql = "UPDATE GarletorProductTypes SET VenueID=?,IsActive=?,Name=?,Description=?,ProductTypeType=?,Is24Hours=?,IntBlocked=?,ImageIndex=? WHERE ProductTypeID=?";
				}
				conn.Open();
				OleDbCommand cmd = new OleDbCommand(sql, conn);
				// OleDb binds ? placeholders by position, so parameters must be added in the
				// column order of both statements. ProductTypeID comes last in each, which lets
				// one list serve both insert and update.
				cmd.Parameters.Add("VenueID", OleDbType.Integer).Value = GarletorDB.SQLSetIdParm(VenueID);
				cmd.Parameters.Add("IsActive", OleDbType.Boolean).Value = IsActive;
				cmd.Parameters.Add("Name", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("GarletorProductTypes", "Name", Name, false);
				cmd.Parameters.Add("Description", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("GarletorProductTypes", "Description", Description, true);
				cmd.Parameters.Add("ProductTypeType", OleDbType.Integer).Value = (int)ProductTypeType;
				cmd.Parameters.Add("Is24Hours", OleDbType.Boolean).Value = Is24Hours;
				cmd.Parameters.Add("IntBlocked", OleDbType.Boolean).Value = IsInternetBlocked;
				cmd.Parameters.Add("ImageIndex", OleDbType.Integer).Value = ImageIndex;
				cmd.Parameters.Add("ProductTypeID", OleDbType.Integer).Value = ProductTypeID;
				cmd.ExecuteNonQuery();
				conn.Close();
			}
			catch (Exception e)
			{
				conn.Close();
				throw new Exception("Error saving product type " + Name, e);
			}
			return true;
		}
	}
}
