/*
 * Persisted state of one order slot, keyed by the slot. It points to an open order or to a package
 * in transit, with 0 meaning none. Both ids are stored with a hash of "Slot_TypeName_value". The
 * Set methods refresh the hash, and the Get methods check it, resetting the id to 0, saving and
 * throwing on a mismatch. LastUpdateTime is saved without a hash.
 */
using System;

using SimpleSQL;

using net.branovia.miner.Helpers;

namespace Branovia.BitcoinDealer.App.Office
{
	public class OfficeOrderSlotState
	{
		private delegate void ResetValueHandler();

		[PrimaryKey]
		public OfficeOrderSlot Slot { get; set; }

		public int OfficeOrderId { get; set; }
		public string OfficeOrderIdHash { get; set; }

		public int OfficePackageId { get; set; }
		public string OfficePackageIdHash { get; set; }

		public long LastUpdateTime { get; set; }

		/// <summary>
		/// Returns the int id widened to long, so it compares directly with an order's Id.
		/// </summary>
		public long GetOfficeOrderId()
		{
			CheckValue(OfficeOrderId, OfficeOrderIdHash, ResetOfficeOrderId);
			return OfficeOrderId;
		}

		public long SetOfficeOrderId(int id)
		{
			OfficeOrderId = id;
			OfficeOrderIdHash = HashHelper.GetHash(GetStringForHash(OfficeOrderId));
			return OfficeOrderId;
		}

		void ResetOfficeOrderId()
		{
			OfficeOrderId = 0;
		}

		public int GetOfficePackageId()
		{
			CheckValue(OfficePackageId, OfficePackageIdHash, ResetOfficePackageId);
			return OfficePackageId;
		}

		public void SetOfficePackageId(int id)
		{
			OfficePackageId = id;
			OfficePackageIdHash = HashHelper.GetHash(GetStringForHash(OfficePackageId));
		}

		void ResetOfficePackageId()
		{
			OfficePackageId = 0;
		}

		void CheckValue(long value, string hash, ResetValueHandler resetValueHandler)
		{
			// An id of 0 is never checked, so an empty slot needs no valid hash.
			if (value != 0 && !HashHelper.GetHash(GetStringForHash(value)).Equals(hash))
			{
				var v = value;
				var h = hash;
				var ch = HashHelper.GetHash(GetStringForHash(value));
				resetValueHandler();
				BitcoinStaticContainer.BitcoinDataHelper.Save(this);
				throw new SystemException("[ERROR] Value corrupted : v=" + v + "; h=" + h + "; ch=" + ch + ";");
			}
		}

		string GetStringForHash(long value)
		{
			return Slot + "_" + GetType().Name + "_" + value;
		}
	}
}
