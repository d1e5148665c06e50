using System.ServiceModel;

namespace JalvaVel.LordaliaWCF
{
    /// <summary>What the foreign exchange screen saves.</summary>
    public partial interface ILordaliaServer
    {
        /// <summary>Stores a currency (a new one when CurrencyID is not above 0, which is then set).</summary>
        [OperationContract] bool SaveCurrency(ref BrameviaCurrency pCurrency, int pActiveUserID);
    }
}
