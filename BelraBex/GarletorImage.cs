/*
 * Keeps one bitmap per row of the SdImages table, keyed by an integer id and carrying an optional
 * web GUID. load reads a row into the fields. doSave encodes the bitmap as JPEG, then inserts a
 * new row under a sequence id when ImageID is not positive, or updates the existing row otherwise.
 * delete removes the row for the current id. load, doSave and delete each take a connection from
 * GarletorDB.newConnection, and the id left in the fields links later saves and deletes to the
 * same row.
 */
using System;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using System.Data.OleDb;

namespace BelraBex
{
	/// <summary>
	/// Summary description for GarletorImage.
	/// </summary>
	public class GarletorImage
	{
		/// <summary>
		/// -1 marks an image not yet stored; doSave treats any id of zero or less as new, and
		/// delete skips it.
		/// </summary>
		private int mImageID = -1;
		private Bitmap mImage = null;
		/// <summary>
		/// Guid.Empty stands for no web link; every insert sets it, and updates set it when
		/// resetOnWeb is true.
		/// </summary>
		private Guid mWebGUID = Guid.Empty;
		/// <summary>
		/// WebGUID is set if not is saved on the internet
		/// </summary>
		public Guid WebGUID
		{
			get
			{
				return mWebGUID;
			}
			set
			{
				mWebGUID = value;
			}
		}
		/// <summary>
		/// The Image ID
		/// </summary>
		public int ImageID
		{
			get
			{
				return mImageID;
			}
			set
			{
				mImageID = value;
			}
		}

		/// <summary>
		/// The Bitmap contents
		/// </summary>
		public Bitmap Image
		{
			get
			{
				return mImage;
			}
			set
			{
				mImage = value;
			}
		}
		/// <summary>
		/// Constructor
		/// </summary>
		public GarletorImage()
		{
			initialise();
		}
		/// <summary>
		/// Blank Iamge details
		/// </summary>
		public void initialise()
		{
			mImageID = -1;
			mImage = null;
			mWebGUID = Guid.Empty;
		}


		/// <summary>
		/// Loads the Image Details and Data and returns in the data objects
		/// </summary>
		/// <param name="pImgID"></param>
		/// <returns></returns>
		public bool load(Int32 pImgID)
		{
			bool result = false;
			string vString;

			OleDbCommand vAccessCommand;
			OleDbDataReader vAccessDReader;

			OleDbConnection vAccessConnection = JalvaVel.GarletorDB.newConnection();

			// Fields are blanked first, so an id of zero or less, an inactive database or a
			// missing row returns false with an empty image.
			initialise();

			if (pImgID > 0)
			{
				if (JalvaVel.GarletorDB.Active)
				{
					try
					{
						vString = "SELECT TOP 1 ImageID,FileSize,FileData,WebGUIDno FROM SdImages WHERE ImageID=" + pImgID.ToString();
						vAccessConnection.Open();
						vAccessCommand = new OleDbCommand(vString, vAccessConnection);

						vAccessDReader = vAccessCommand.ExecuteReader();
						if (vAccessDReader.Read())
						{
							result = true;

							mImageID = JalvaVel.GarletorDB.SQLGetId(vAccessDReader, 0);
							// FileSize gives the number of bytes copied out of FileData into the
							// buffer that the bitmap is decoded from.
							Int32 vOLength = (vAccessDReader.IsDBNull(1) ? -1 : vAccessDReader.GetInt32(1));
							byte[] vImageData = new byte[vOLength];

							vAccessDReader.GetBytes(2, 0, vImageData, 0, vOLength);

							MemoryStream vMS = new MemoryStream(vImageData);

							mImage = new Bitmap(vMS);

							mWebGUID = (vAccessDReader.IsDBNull(3) ? Guid.Empty : vAccessDReader.GetGuid(3));
						}

						vAccessDReader.Close();
						vAccessConnection.Close();
					}

					catch (Exception vException)
					{
						vAccessConnection.Close();

						throw new Exception("Could not load image", vException);
					}
				}
			}

			return result;
		}
		/// <summary>
		/// Saves an Image without Web information
		/// </summary>
		/// <param name="resetOnWeb">Erases any link to web pages</param>
		/// <returns>Save success</returns>
		public bool save(bool resetOnWeb)
		{
			return doSave(resetOnWeb);
		}

		/// <summary>
		/// Saves an Image with web information, but no Internet state
		/// </summary>
		/// <returns>Save success</returns>
		public bool save()
		{
			return doSave(true);
		}

		private bool doSave(bool resetOnWeb)
		{
			string vString;
			OleDbCommand vAccessCommand;

			OleDbConnection vAccessConnection = JalvaVel.GarletorDB.newConnection();

			// Nothing is written and false is returned when the database is inactive or no bitmap
			// is set.
			if (!JalvaVel.GarletorDB.Active)
			{
				return false;
			}

			if (mImage == null)
			{
				return false;
			}

			MemoryStream vMS = new MemoryStream();

			// The bitmap is re-encoded as JPEG on every save, so an image first loaded from PNG
			// data is stored back as JPEG bytes.
			mImage.Save(vMS, ImageFormat.Jpeg);

			byte[] vBytes = new byte[Convert.ToInt32((vMS.Length))];

			vBytes = vMS.ToArray();

			if (mImageID <= 0)
			{
				// A new row never starts with a web link, whatever resetOnWeb says.
				mWebGUID = Guid.Empty;

				vAccessConnection.Open();

				// The next id comes from the "SdImages" sequence on the same open connection,
				// before the insert that uses it.
				mImageID = GarletorSequence.getNextValue(vAccessConnection, "SdImages");

				vString = "INSERT INTO SdImages (ImageID,FileSize,FileData,WebGUIDno)  VALUES (?,?,?,?)";
				vAccessCommand = new OleDbCommand(vString, vAccessConnection);

				vAccessCommand.Parameters.Add("ImageID", OleDbType.Integer).Value = JalvaVel.GarletorDB.SQLSetIdParm(mImageID);
				vAccessCommand.Parameters.Add("FileSize", OleDbType.Integer).Value = vBytes.Length;
				vAccessCommand.Parameters.Add("FileData", OleDbType.VarBinary).Value = vBytes;
				vAccessCommand.Parameters.Add("WebGUIDno", OleDbType.Guid).Value = mWebGUID;

				vAccessCommand.ExecuteNonQuery();
				vAccessConnection.Close();
			}
			else
			{
				// With resetOnWeb false an existing row keeps its current WebGUID; the
				// parameterless save passes true and so clears it.
				if (resetOnWeb)
					mWebGUID = Guid.Empty;

				vAccessConnection.Open();

				vString = "UPDATE SdImages SET FileSize=?,FileData=?,WebGUIDno=? WHERE  ImageID = " + mImageID.ToString();
				vAccessCommand = new OleDbCommand(vString, vAccessConnection);

				vAccessCommand.Parameters.Add("FileSize", OleDbType.Integer).Value = vBytes.Length;
				vAccessCommand.Parameters.Add("FileData", OleDbType.VarBinary).Value = vBytes;
				vAccessCommand.Parameters.Add("WebGUIDno", OleDbType.Guid).Value = mWebGUID;

				vAccessCommand.ExecuteNonQuery();
				vAccessConnection.Close();
			}

			return true;
		}

		/// <summary>
		/// Deletes the specified image
		/// </summary>
		public void delete()
		{
			string vString;
			OleDbCommand vAccessCommand;

			OleDbConnection vAccessConnection = JalvaVel.GarletorDB.newConnection();

			// Fields are not cleared after the delete, so ImageID still holds the removed id and a
			// later save would update, not insert.
			if (mImageID > 0)
			{
				vAccessConnection.Open();

				vString = "DELETE FROM SdImages WHERE ImageID=" + mImageID.ToString();

				vAccessCommand = new OleDbCommand(vString, vAccessConnection);
				vAccessCommand.ExecuteNonQuery();

				vAccessConnection.Close();
			}
		}
	}
}
