// Placeholder for the cash-up screen SharedUtils.SuhCashUp (004_SharedUtils, issue 10, which still lacks
// loadCashUps and its other members there): the constructor and the local cash-up slips 027 reads, until
// issue 10 brings the screen into the library; then delete this file.
using System.Collections.Generic;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SharedUtils
{
    public class SuhCashUp : FormTemplate
    {
        public SuhCashUp(int pUserID, BrameviaTerminal pPosTerm = null)
        {
            Text = "Cash Up";
            PosLocalCahsups = new Dictionary<int, List<string>>();
        }

        public Dictionary<int, List<string>> PosLocalCahsups { get; private set; }
    }
}
