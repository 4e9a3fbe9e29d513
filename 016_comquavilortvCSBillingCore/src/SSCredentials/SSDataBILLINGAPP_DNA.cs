//Module Name, Version : BillingApp, 1.0

using System;
using System.Security.Cryptography.X509Certificates;

namespace SSCredentials
{
	/// <summary>
	/// Repeats the SSCredentialsBILLINGAPP_DNA constants and adds major and minor version numbers;
	/// nothing links the two copies, so editing one leaves the other unchanged.
	/// </summary>
	public class SSDataBILLINGAPP_DNA
	{
		public const uint BILLINGAPP_DNA_moduleid = 1280366545u;

		public const ulong BILLINGAPP_DNA_uuid1 = 2763028503448186042UL;
		public const ulong BILLINGAPP_DNA_uuid2 = 14873090240475012416UL;

		public const string BILLINGAPP_DNA_modulename = "BillingApp_DNA";
		// version
		public const uint BILLINGAPP_DNA_ver_maj = 1;
		public const uint BILLINGAPP_DNA_ver_min = 0;
	}
}
