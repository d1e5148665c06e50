/*
 * Holds one instance of each lookup and reference list the application uses, built in a single
 * constructor and exposed through read-only properties. The constructor first clears the static
 * lists that several list classes keep, then builds each list object. This stops the new objects
 * from reusing earlier static data; GarletorVenues, for one, skips loading while its static array
 * is set. Each generic lookup wraps one table, a key column, a display column, an optional filter
 * and a sort clause, as its arguments show. The shared image set is static and is replaced by
 * every new instance.
 */
using System.Windows.Forms;
using System.Data.OleDb;
using JalvaVel;
using SdImages;
using GarletorAccountTypes = BelraBex.SdlAccountTypes;
using GarletorReservationStatuses = BelraBex.SdlReservationStatuses;
using GarletorReferals = BelraBex.SdlReferals;
using GarletorPaymentTypes = BelraBex.SdlPaymentTypes;
using GarletorMarketCategories = BelraBex.SdlMarketCategories;
using GarletorExpenseTypes = BelraBex.SdlExpenseTypes;


namespace BelraBex
{
	public partial class GarletorCache
	{
		/// <summary>
		/// Static, so every GarletorCache shares the latest image set, and the ImageList property
		/// works for code that holds no instance.
		/// </summary>
		private static GarletorImages mImages = null;
		/// <summary>
		/// Lookups built once per cache; none of them has a static field cleared in resetAll.
		/// </summary>
		private GarletorLookupList mLookupTitles;
		private GarletorLookupList mLookupDependantTypes;
		private GarletorLookupList mLookupCCardTypes;
		private GarletorLookupList mLookupTaskStatuses;
		private GarletorLookupList mLookupTaskTypes;
		private GarletorLookupList mLookupCampaignStatuses;
		private GarletorLookupList mLookupAccounts;
		private GarletorLookupList mLookupRelationshipTypes;
		private GarletorLookupList mLookupLanguages;
		private GarletorLookupList mLookupBankAccountTypes;
		private GarletorLookupList mLookupEthnicities;
		private GarletorLookupList mLookupReligions;
		private GarletorLookupList mLookupStatus;


		/// <summary>
		/// All of these except mContactTypes and mAccountTypes have a matching static field that
		/// resetAll clears.
		/// </summary>
		private GarletorContactTypes mContactTypes;
		private GarletorAccountTypes mAccountTypes;
		private GarletorReservationTypes mReservationTypes;
		private GarletorReservationReasons mReservationReasons;
		private GarletorContactText1s mContactText1s;
		private GarletorContactText2s mContactText2s;
		private GarletorMarketCategories mMarketCats;
		private BrameviaProductTypes mProductTypes;
		private BrameviaProducts mProducts;
		private BrameviaProductStatuses mProductStatuses;
		private GarletorExpenseTypes mExpenseTypes;
		private BrameviaUserSecurity mUserSecurity;
		private GarletorReservationStatuses mReservationStatuses;
		private GarletorReferals mReferals;
		private BrameviaLevies mLevies;
		private BrameviaTaxes mTaxes;
		private GarletorPaymentTypes mPaymentTypes;
		private GarletorCountries mCountries;
		private GarletorVenues mVenues;


		/// <summary>
		/// Reads the static image set, so it is null until the first GarletorCache has been built.
		/// </summary>
		public static ImageList ImageList
		{
			get
			{
				return mImages.ImageList;
			}
		}

		public GarletorCache()
		{
			VelreNix.Tables newMeta = new VelreNix.Tables();

			// resetAll must run before the constructions below. GarletorVenues returns from its
			// constructor without loading while GarletorVenues.mVenues is non-null, so skipping
			// the reset would keep the previous venue list.
			resetAll();

			mReservationTypes = new GarletorReservationTypes();
			mReservationReasons = new GarletorReservationReasons();
			mContactText1s	 = new GarletorContactText1s();
			mContactText2s	 = new GarletorContactText2s();
			mMarketCats	 = new GarletorMarketCategories();
			mProductTypes   = new BrameviaProductTypes();
			mProducts		   = new BrameviaProducts();
			mProductStatuses= new BrameviaProductStatuses();
			mExpenseTypes	 = new GarletorExpenseTypes();
			mUserSecurity	 = new BrameviaUserSecurity();
			mReservationStatuses = new GarletorReservationStatuses();
			mReferals		   = new GarletorReferals();
			mLevies			= new BrameviaLevies();
			mTaxes			= new BrameviaTaxes();
			mPaymentTypes	   = new GarletorPaymentTypes();
			mCountries		   = new GarletorCountries();
			// Building GarletorVenues also activates a venue and points GarletorDB.PMS2WEB at that
			// venue's CRS address.
			mVenues			 = new GarletorVenues();


			// Each new cache replaces the static image set that ImageList reads.
			mImages			 = new SdImages.GarletorImages();

			mContactTypes	 = new GarletorContactTypes();
			mAccountTypes	 = new GarletorAccountTypes();
			mLookupTitles	 = new GarletorLookupList("GarletorTitles","TitleID","Name","","ORDER BY Name");
			mLookupDependantTypes= new GarletorLookupList("SlDependantTypes","DependantTypeID","Name","","ORDER BY Name");
			mLookupCCardTypes= new GarletorLookupList("GarletorCCardTypes","CCardTypeID","Name","","ORDER BY Name");
			// Task statuses, task types and campaign statuses are sorted by their ID rather than
			// by name.
			mLookupTaskStatuses= new GarletorLookupList("SlTaskStatuses","TaskStatusID","Name","","ORDER BY TaskStatusID");
			mLookupTaskTypes= new GarletorLookupList("SlTaskTypes","TaskTypeID","Name","","ORDER BY TaskTypeID");
			mLookupCampaignStatuses= new GarletorLookupList("SlCampaignStatuses","CampaignStatusID","Name","","ORDER BY CampaignStatusID");
			// The filter concatenates to "WHERE AccountTypeID>=2", so this lookup lists only
			// accounts whose type ID is at least 2, sorted by name.
			mLookupAccounts= new GarletorLookupList("SdAccounts","AccountID","Name","WHERE AccountTypeID>="+2,"ORDER BY Name");
			mLookupRelationshipTypes= new GarletorLookupList("GarletorRelationshipTypes","RelationshipTypeID","Name","","ORDER BY Name");
			mLookupLanguages= new GarletorLookupList("GarletorLanguages","LanguageID","Name","","ORDER BY Name");
			mLookupBankAccountTypes= new GarletorLookupList("GarletorBankAccountTypes","BankAccountTypeID","Name","","ORDER BY Name");
			mLookupEthnicities= new GarletorLookupList("GarletorEthnicities","EthnicityID","Name","","ORDER BY Name");
			mLookupReligions= new GarletorLookupList("GarletorReligions","ReligionID","Name","","ORDER BY Name");
			mLookupStatus= new GarletorLookupList("SlStatus","StatusID","Name","","ORDER BY Name");

		}
		/// <summary>
		/// Sets the static lists of these classes to null so the objects built next start from
		/// empty data; contact types and account types are not touched here.
		/// </summary>
		private void resetAll()
		{
			// Reset static lists;
			GarletorReservationTypes.mResTypes=null;
			GarletorReservationReasons.mResReasons=null;
			GarletorContactText1s.mContacText1s=null;
			GarletorContactText2s.mContacText2s=null;
			GarletorMarketCategories.mMarketCategories=null;
			BrameviaProducts.mProducts=null;
			BrameviaProductTypes.mProductTypes=null;
			BrameviaProductStatuses.mProductStatuses=null;
			GarletorExpenseTypes.mExpenseTypes=null;
			BrameviaUserSecurity.mAppSecurities=null;
			GarletorReservationStatuses.mReservationStatuses=null;
			GarletorReferals.mReferals=null;
			BrameviaLevies.mLevies=null;
			BrameviaTaxes.mTaxes=null;
			GarletorPaymentTypes.mPaymentTypes=null;
			GarletorCountries.mCountries=null;
			GarletorVenues.mVenues=null;
		}

		/// <summary>
		/// The contact types object is handed out as a GarletorLookupList, while LuAccountTypes
		/// keeps its own type.
		/// </summary>
		public GarletorLookupList LuContactTypes
		{
			get
			{
				return mContactTypes;
			}
		}
		public GarletorAccountTypes LuAccountTypes
		{
			get
			{
				return mAccountTypes;
			}
		}
		public GarletorLookupList LuTitles
		{
			get
			{
				return mLookupTitles;
			}
		}
		public GarletorLookupList LuDependantTypes
		{
			get
			{
				return mLookupDependantTypes;
			}
		}
		public GarletorLookupList LuCCardTypes
		{
			get
			{
				return mLookupCCardTypes;
			}
		}
		public GarletorLookupList LuTaskStatuses
		{
			get
			{
				return mLookupTaskStatuses;
			}
		}
		public GarletorLookupList LuTaskTypes
		{
			get
			{
				return mLookupTaskTypes;
			}
		}
		public GarletorLookupList LuCampaignStatuses
		{
			get
			{
				return mLookupCampaignStatuses;
			}
		}
		public GarletorLookupList LuAccounts
		{
			get
			{
				return mLookupAccounts;
			}
		}
		public GarletorLookupList LuRelationshipTypes
		{
			get
			{
				return mLookupRelationshipTypes;
			}
		}
		public GarletorLookupList LuLanguages
		{
			get
			{
				return mLookupLanguages;
			}
		}
		public GarletorLookupList LuBankAccountTypes
		{
			get
			{
				return mLookupBankAccountTypes;
			}
		}
		public GarletorLookupList LuEthnicities
		{
			get
			{
				return mLookupEthnicities;
			}
		}
		public GarletorLookupList LuReligions
		{
			get
			{
				return mLookupReligions;
			}
		}
		public GarletorLookupList LuStatus
		{
			get
			{
				return mLookupStatus;
			}
		}
	}
}
