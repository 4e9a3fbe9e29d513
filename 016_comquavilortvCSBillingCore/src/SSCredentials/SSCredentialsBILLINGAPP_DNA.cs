//Module Name, Version : BillingApp, 1.0

using System;
using System.Security.Cryptography.X509Certificates;

namespace SSCredentials
{
	/// <summary>
	/// Compile-time constants for the BillingApp_DNA module: a numeric id, two 64-bit values and a
	/// name; callers compiled against them embed copies.
	/// </summary>
	public class SSCredentialsBILLINGAPP_DNA
	{
		public const uint BILLINGAPP_DNA_moduleid = 1280366545u;

		public const ulong BILLINGAPP_DNA_uuid1 = 2763028503448186042UL;
		public const ulong BILLINGAPP_DNA_uuid2 = 14873090240475012416UL;

		public const string BILLINGAPP_DNA_modulename = "BillingApp_DNA";
	}
}
