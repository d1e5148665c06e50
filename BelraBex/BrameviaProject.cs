/*
 * Sets up the shared static resources and cache on construction; when a venue is active, it also
 * builds the user, rate name and invoice layout objects and the refresh list.
 */
namespace BelraBex {
	using JalvaVel;
	public class BrameviaProject {

		#region Member Variables

		private static SdlCache mCache;
		private static SdlResources mResources;
		private static SdlRefresh mRefreshes;

		#endregion

		#region Indexer

		public static SdlCache cache{
			get{ return mCache;}
			set{ mCache = value;}
		}
		/// <summary>
		/// Instance access to a static field that only the constructor assigns.
		/// </summary>
		public	SdlRefresh refreshList{
			get{return mRefreshes;}
		}

		#endregion

		public BrameviaProject() {
			BrameviaProject.mResources = new SdlResources();
			BrameviaProject.mCache = new SdlCache();
			if (SdlVenues.ActiveVenue == null) return;

			SdlUsers wUser = new SdlUsers();
			BrameviaRateNames wNames = new BrameviaRateNames();
			BrameviaInvoiceLayout wInv = new BrameviaInvoiceLayout();

			mRefreshes = new SdlRefresh();
		}
		public void close(){
		}	
	} // end class
} // end namespace
