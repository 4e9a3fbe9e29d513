using System;
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    /// 결제수단아이템의 ViewModel Class
    /// </summary>
    public class BillingPaymentInfoItemViewModel
    {
        /// <summary>
        /// 결제수단아이템의 model
        /// </summary>
        private BillingPaymentInfoItemModel model;

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="mode"></param>
        public BillingPaymentInfoItemViewModel(BillingPaymentInfoItemModel mode)
        {
            // Every property below reads or writes this model. IsAlive instead asks PaymentManager
            // on each read, so it can change while the model stays the same.
            model = mode;
        }

        /// <summary>
        /// API에서 내려준 해당 결제수단별 alive 값
        /// </summary>
        public bool IsAlive {get {return PaymentManager.Instance.IsAlive(model.PaymethodID); }}

        /// <summary>
        /// type
        /// 1: 사용할 결제수단이 로컬에 이미 등록되어 있는 상태
        /// 2: 추가 결제 수단 등록을 위한 항목
        /// </summary>
        public int Type {get { return model.Type; } }

        /// <summary>
        /// 결제수단아이템의 비포커스아이콘
        /// </summary>
        public string NormalIcon { get { return model.NormalIcon; }  }

        /// <summary>
        /// 결제수단아이템의 포커스아이콘
        /// </summary>
        public string FocusIcon { get { return model.FocusIcon; } }

        /// <summary>
        /// 결제수단아이템의 라인1 title
        /// </summary>
        public string Sub1Text { get { return model.Sub1Text; } }

        /// <summary>
        /// 라인2(default)의 SUB Icon
        /// </summary>
        public string Sub2Icon { get { return model.Sub2Icon; } }

        /// <summary>
        /// 결제수단아이템의 라인2 text
        /// </summary>
        public string Sub2Text
        {
            // The add-new-method item leaves Sub2Text, CompanyName, PaymethodID and the navigation
            // values unset.
            get { return model.Sub2Text; }
            set { model.Sub2Text = value; }
        }

        /// <summary>
        /// 결제수단아이템의 라인2 text2
        /// </summary>
        public string CompanyName
        {
            get { return model.CompanyName; }
            set { model.CompanyName = value; }
        }

        /// <summary>
        /// OCS UI에서 type에 따라 싱크맞추어 보내는 결제수단 타입
        /// </summary>
        public string PaymethodID { get { return model.PaymethodID; } }

        /// <summary>
        /// 결제수단 아이템의 선택여부
        /// </summary>
        public bool IsSelected
        {
            // PrepareLinearViewData sets this only for the current pay method, and only when that
            // method is also alive.
            get { return model.IsSelected; }
            set { model.IsSelected = value; }
        }

        /// <summary>
        /// 결제수단아이템에서 클릭시 호출될 Method Name
        /// </summary>
        public string NavigateClassName
        {
            // Filled from GetRegisterPageViewID in PrepareLinearViewData.
            get { return model.NavigateClassName; }
            set { model.NavigateClassName = value; }
        }

        /// <summary>
        /// 결제수단아이템에서 페이지 이동 시 넘겨주는 parameter
        /// </summary>
        public object NavigateParameter
        {
            // PrepareLinearViewData never sets this, so it keeps the model's default.
            get { return model.NavigateParameter; }
            set { model.NavigateParameter = value; }
        }

        /// <summary>
        /// 결제수단 아이템 eventName
        /// </summary>
        public string GoogleanalyticsEventLabel { get { return model.GAEventLabel; } }

        /// <summary>
        /// Sbox 결제 수단의 key
        /// </summary>
        public BLKPIEventCategory KPILogTag { get => model.KPILogID; }
    }
}
