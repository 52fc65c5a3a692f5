/*
 * Holds licence and key data in public fields and derives values from them. Validity comes from
 * ErrorCode compared against AuthorizationHelper's codes, dates come from day counts, and kinds
 * come from KeyFlags bit tests. SiteCode is fetched from AuthorizationHelper on first read and
 * then cached. KeyInfo is a plain record.
 */
using System;
using System.Collections.Generic;
using Jalnora.Common.Helpers.Protection;

namespace Jalnora.Common.Helpers.Protection
{
	public class ProtectException : Exception
	{
		public ProtectException(string message) : base(message)
		{
		}
	}

	public class LicenseInfo
	{
		const byte LicKeyInfoFlag_TYPE_USERS = 0x80;

		public IList<string> Keys = new List<string>();	// Codes can be added

		public byte ProductId;
		public byte VersionId;
		public byte RunLevel;
		public UInt16 LicenseId;
		public string ProductName;
		public bool IsLimitedByDays;
		public bool IsLimitedByRuns;
		public int RemainDays;
		public int ValidDays; 
		public int RemainRuns;
		public int ValidRuns;
		public string Status;
		public int ErrorCode;
		public string ErrorText;
		public DateTime StartDate;
		public int Copies;

		public KeyFlags Flags;
		public string UninstallCode;
		public string UpgradeCode;

		public string LastKey
		{
			// The first entry counts as the last key, and an empty or null list gives null.
			get { return (Keys != null && Keys.Count > 0) ? Keys[0] : null; }
		}

		public int Identifier
		{
			// Shift binds before OR, so ProductId 135 and VersionId 16 give 135*256+16 = 34576.
			get { return ProductId << 8 | VersionId; }
		}

		public DateTime EndDate
		{
			// Counts from today's midnight, so RemainDays 5 gives today plus five days, and
			// unlimited licences give DateTime.MaxValue.
			get { return IsLimitedByDays ? (DateTime.Today + new TimeSpan(RemainDays, 0, 0, 0)) : DateTime.MaxValue; }
		}

		public bool IsExpired
		{
			get { return ErrorCode == AuthorizationHelper.ErrorCode.E_TIME_RUNOUT; }
		}

		public bool IsOK
		{
			get { return ErrorCode == AuthorizationHelper.ErrorCode.OK; }
		}

		/// <summary>
		/// Informs whether this detail contains an active key to verify against.
		/// </summary>
		public bool IsAuthorized
		{
			// An OK status with zero copies is still not authorized.
			get { return IsOK && Copies > 0; }
		}

		string m_SiteCode;

		public string SiteCode
		{
			get
			{
				// An empty string is cached as well, so every later read throws without asking
				// again.
				if (m_SiteCode == null)
					m_SiteCode = AuthorizationHelper.GetSiteCode(ProductId, VersionId);

				if (String.IsNullOrEmpty(m_SiteCode))
					throw new ProtectException("Error getting SiteCode:\r\n" + AuthorizationHelper.GetLastErrorText());

				return m_SiteCode;
			}
		}

		public DateTime ExpirationDate
		{
			// This uses StartDate and ValidDays rather than RemainDays, so it can differ from
			// EndDate.
			get { return StartDate.AddDays(ValidDays); }
		}

		public bool IsLegacy
		{
			// VersionId 22 and below is legacy, so 16 is and 23 is not.
			get { return VersionId <= 22; }
		}

		public bool IsRenewable
		{
			// True when Flags shares any bit with Renewable.
			get { return (Flags & KeyFlags.Renewable) != KeyFlags.NotSet; }
		}

		public bool IsConcurrent
		{
			// Concurrent means no Nominal bit is set.
			get { return (Flags & KeyFlags.Nominal) == KeyFlags.NotSet; }
		}
	}

	public class KeyInfo
	{
		public int KeyVersion;
		public int Copies;
		public KeyFlags Flags;
		public byte RunLevel;
		public int Days;
		public int Runs;
		public byte[] LicenseId;

		public string LicenseTo;
		public DateTime StartDate;
		public string SiteCode;

		/// <summary>
		/// A Days value of 65535 means the key has no day limit.
		/// </summary>
		public bool IsLimitedByDays { get { return Days != UInt16.MaxValue; }}

		public string KeyString;
	}
}
