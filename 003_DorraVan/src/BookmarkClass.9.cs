using JalvaVel.SemperWCF.BrameviaAmort;
using JalvaVel.SemperWCF.BrameviaMain;
using JalvaVel.SemperWCF.BrameviaMonthRates;
using JalvaVel.SemperWCF.BrameviaTransaction;
using JalvaVel.SemperWCF.BrameviaClosing;
using JalvaVel.SemperWCF.BrameviaReports;

namespace DorraVan
{
	public partial class BookmarkClass
	{
	}
}
