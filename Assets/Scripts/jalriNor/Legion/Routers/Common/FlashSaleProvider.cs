using jalriNor.Legion.Routers;
using jalriNor.Legion.Routers.Action;
using jalriNor.Cs;
using jalriNor.Devs;
namespace jalriNor.Legion.Routers.Common
{
	/// <summary>
	/// Counts down a sale that ends endOffsetMs milliseconds after the stored install date.
	/// </summary>
	public class FlashSaleProvider : AbsProvider
	{
		#region const
		
		public const string PROVIDER_FLASH_SALE = "PROVIDER_FLASH_SALE";
		public const string ACTION_TIME_SET = "ACTION_TIME_SET";
		
		
		
		#endregion
		
		#region singleton
		

		public FlashSaleProvider()
		{
			RegisterActions();
		}

		#endregion
		
		protected override void RegisterActions() 
		{
			RegisterAction(ACTION_TIME_SET, new SetFlashSaleAction());
		}
		
		
		public static bool FlashSaleCountDown(double endOffsetMs, double now, System.Action<double> func)
		{
			// The literal string "null" marks an install date that was never set; the first call
			// stores now as the install date.
			if (string.Equals(GameContextProvider.GetKvPref<string>("game_install_date"), "null"))
			{
				GameContextProvider.SetKvPref<string>("game_install_date", now.ToString());
			}
			double installMs;
			string dateStr = GameContextProvider.GetKvPref<string>("game_install_date");
			if (double.TryParse(dateStr, out installMs))
			{
				// Seconds left. Example: install 1000, endOffsetMs 60000, now 31000 gives 30.
				double count = (installMs + endOffsetMs - now)/1000f;
				// The callback is only invoked, and true only returned, while time remains.
				if (count > 0)
				{
					if (func != null)
					{
						func(count);
					}
					return true;
				}
			}
			else
			{
				Logger.E(string.Format("game install date parse is error! {0}", dateStr ));
			}
			return false;
		}

		/// <summary>
		/// Throws when the install date has not been stored as a number.
		/// </summary>
		public static double GetBaseTime()
		{
			string dateStr = GameContextProvider.GetKvPref<string>("game_install_date");
			return double.Parse(dateStr);
		}

		#region Action
		
		
		/// <summary>
		/// Base class of this provider's actions.
		/// </summary>
		public class AbsFlashSaleAction
		{
			public AbsFlashSaleAction()
			{
			}
		}
		

		/// <summary>
		/// Expects data[0] as endOffsetMs, data[1] as now, both boxed doubles, and data[2] as an
		/// optional callback.
		/// </summary>
		public class SetFlashSaleAction : AbsFlashSaleAction , IAction, IAction_Result, IAction_Result_0
		{
			public object ActWithResult(params object[] data)
			{
				return FlashSaleCountDown((double)data[0], (double)data[1], (System.Action<double>)data[2]);
			}
			
		}

		#endregion
	}
}
