/*
 * Exposes key-value storage on the GameContext singleton in two ways: as static generic methods
 * that other providers, such as the daily bonus and flash sale code, call directly, and as four
 * actions registered under string keys. Each action turns data[0] into a string key with ToString
 * and forwards it to the matching static method. The set actions cast data[1] to T, so a value of
 * another type throws InvalidCastException. The get actions return the T result boxed as object.
 */
using System;
using jalriNor.Legion.Routers;
using jalriNor.Legion.Routers.Action;

using jalriNor.Cs;
namespace jalriNor.Legion.Routers.Common
{
	/// <summary>
	/// Static pass-throughs to the GameContext singleton: Pref methods use its persistent store,
	/// Mem methods its in-memory store.
	/// </summary>
	public class GameContextProvider : AbsProvider
	{
		#region const
		
		/// <summary>
		/// Name of this provider; the four constants below are the action keys bound in
		/// RegisterActions.
		/// </summary>
		public const string PROVIDER_GAMECONTEXT = "PROVIDER_GAMECONTEXT";
        public const string GAMECONTEXT_SET_PREF = "GAMECONTEXT_SET_PREF";
        public const string GAMECONTEXT_GET_PREF = "GAMECONTEXT_GET_PREF";
        public const string GAMECONTEXT_SET_MEM = "GAMECONTEXT_SET_MEM";
        public const string GAMECONTEXT_GET_MEM = "GAMECONTEXT_GET_MEM";

        #endregion
        #region singleton


        public GameContextProvider()
		{
			RegisterActions();
		}
		#endregion
		
		protected override void RegisterActions() 
		{
            // Each key is bound to one instance of its action class, and none of the actions holds
            // state.
            RegisterAction(GAMECONTEXT_SET_PREF, new GameContextPrefSetAction());
            RegisterAction(GAMECONTEXT_GET_PREF, new GameContextPrefGetAction());
            RegisterAction(GAMECONTEXT_SET_MEM, new GameContextMemSetAction());
            RegisterAction(GAMECONTEXT_GET_MEM, new GameContextMemGetAction());
        }


        /// <summary>
        /// Every call looks up Singleton&lt;GameContext&gt;.Instance again, so these statics keep
        /// no reference of their own.
        /// </summary>
        public static void SetKvPref<T>(string key, T value)
        {
            Singleton<GameContext>.Instance.SetKvPref<T>(key, value);
        }

        /// <summary>
        /// T must match how the value was stored; DailyBonusProvider reads ints and
        /// FlashSaleProvider reads strings under their own keys.
        /// </summary>
        public static T GetKvPref<T>(string key)
        {
            return Singleton<GameContext>.Instance.GetKvPref<T>(key);
        }

        /// <summary>
        /// The Mem variants call GameContext.SetKv and GetKv instead of the Pref methods.
        /// </summary>
        public static void SetKvMem<T>(string key, T value)
        {
            Singleton<GameContext>.Instance.SetKv<T>(key, value);
        }

        public static T GetKvMem<T>(string key)
        {
            return Singleton<GameContext>.Instance.GetKv<T>(key);
        }

        #region Action

        /// <summary>
        /// Base class of this provider's actions.
        /// </summary>
        public class AbsGameContextAction 
		{
			public AbsGameContextAction()
			{
			}
		}

        public class GameContextPrefSetAction : AbsGameContextAction, IAction, IAction_Void_1
        {
            public void Act<T>(params object[] data)
            {
                // data[0] is the key, converted with ToString(); data[1] must be castable to T.
                SetKvPref<T>(data[0].ToString(), (T)data[1]);
            }

        }
        public class GameContextPrefGetAction : AbsGameContextAction, IAction, IAction_Result, IAction_Result_1
        {
            /// <summary>
            /// A null data[0] throws NullReferenceException before any lookup.
            /// </summary>
            public object ActWithResult<T>(params object[] data)
            {
                return GetKvPref<T>(data[0].ToString());
            }

        }
        public class GameContextMemSetAction : AbsGameContextAction, IAction, IAction_Void_1
        {
            public void Act<T>(params object[] data)
            {
                // Takes the same arguments as GameContextPrefSetAction.
                SetKvMem<T>(data[0].ToString(), (T)data[1]);
            }

        }
        public class GameContextMemGetAction : AbsGameContextAction, IAction, IAction_Result, IAction_Result_1
        {
            public object ActWithResult<T>(params object[] data)
            {
                return GetKvMem<T>(data[0].ToString());
            }

        }

        #endregion
    }
}
