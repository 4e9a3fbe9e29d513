/*
 * Maps a pay process type code to a pay method object: 1 and 2 give CreditCards, 3 KorCreditCards,
 * 6 KorQuavilorPays, 7 WorldQuavilorPays and 5 Paypals.
 */
using System; 
namespace com.quavilor.tv.CSBilling.Core 
{
    public class PayMethodFactory
    {
        public PayMethods CreatePayMethod(string payProcessType)
        {
            BillingLogger.Start();
            // Codes are compared exactly; a null argument throws from Equals before any branch is
            // chosen.
            if (payProcessType.Equals("1"))         // VI 결제
            {
                return new CreditCards();
            }
            else if (payProcessType.Equals("2")) // PIN기반 VI 결제
            {
                return new CreditCards();
            }
            else if (payProcessType.Equals("3"))   // 한국 VI 결제 
            {
                return new KorCreditCards();
            }
            else if (payProcessType.Equals("6"))   // 한국 Quavilor Pay 
            {
                return new KorQuavilorPays();
            }
            else if (payProcessType.Equals("7")) // 해외 Quavilor Pay
            {
                return new WorldQuavilorPays();
            }
            else if (payProcessType.Equals("5"))          // 페이팔
            {
                return new Paypals();
            }
            else throw new Exception("input wrong payProcessType");
        }
    }
}
