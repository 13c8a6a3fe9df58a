namespace Solnelix.Models
{
	// The legal texts of the master data, kept for the screens that show them.
	public static class LegalInformations
	{
		public static string PrivacyPolicy { get; set; }
		public static string LisenceText { get; set; }
		public static string Copyright { get; set; }
		public static string Credit { get; set; }
		public static string CouponUse { get; set; }
		public static string CouponAttention { get; set; }
		public static string PaymentServicesAct { get; set; }
		public static string SpecifiedCommercialTransactionsAct { get; set; }
	}
}
