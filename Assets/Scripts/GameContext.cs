/*
 * Keeps the player's settings and progress as text rows keyed by name, with a cache of those rows
 * in memory. Each typed property passes its own name through Get or Set to GetKvPref or SetKvPref.
 * These convert between the value and its invariant-culture text and write through to the model
 * with Update or Insert. Every public member first calls Load, which rebuilds both caches and
 * drops the Changed handlers whenever RouterDefault.ModelIns is a different model from the one
 * last read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using jalriNor.Cs;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Excel;
using jalriNor.Legion.Routers;

/// <summary>
/// The player's saved state. Each property is stored under its own name in the persistent
/// key/value store (the DbInfo table; its first values are shipped with the game data); SetKv and
/// GetKv are an in-memory store. Everything is read again when the model is opened afresh.
/// </summary>
public class GameContext : Singleton<GameContext>
{
    /// <summary>
    /// The model the caches were filled from; Load compares it by reference to tell when to read
    /// again.
    /// </summary>
    private SqliteOrmModel model;
    /// <summary>
    /// Rows by key. The same DbInfo objects are changed in place and passed back to Update.
    /// </summary>
    private Dictionary<string, DbInfo> prefs;
    /// <summary>
    /// The store behind SetKv and GetKv. It is never written to the model and is emptied on each
    /// reload.
    /// </summary>
    private Dictionary<string, object> mem;

    private Action<string> changed;

    /// <summary>
    /// Called with the key after each value set in either store.
    /// </summary>
    public event Action<string> Changed
    {
        // Load runs before the handler is added, so a reload started by this add cannot clear it;
        // a later model change still drops it.
        add { Load(); changed += value; }
        remove { changed -= value; }
    }

    /// <summary>
    /// Each accessor's key is the property name through CallerMemberName: reading cash reads the
    /// row "cash", and setting it writes that row.
    /// </summary>
    public string steer { get { return Get<string>(); } set { Set(value); } }
    public string throttle { get { return Get<string>(); } set { Set(value); } }
    public int usermotoindex { get { return Get<int>(); } set { Set(value); } }
    public int userexp { get { return Get<int>(); } set { Set(value); } }
    public int usermissionindex { get { return Get<int>(); } set { Set(value); } }
    public int cash { get { return Get<int>(); } set { Set(value); } }
    public int coin { get { return Get<int>(); } set { Set(value); } }
    public bool music { get { return Get<bool>(); } set { Set(value); } }
    public bool sound { get { return Get<bool>(); } set { Set(value); } }
    public int notification { get { return Get<int>(); } set { Set(value); } }
    public int game_enter_count { get { return Get<int>(); } set { Set(value); } }
    public int modeindex { get { return Get<int>(); } set { Set(value); } }
    public bool rate { get { return Get<bool>(); } set { Set(value); } }
    public bool tutorialsetting { get { return Get<bool>(); } set { Set(value); } }
    public bool tutorialovertake { get { return Get<bool>(); } set { Set(value); } }
    public bool tutorialovertaketask { get { return Get<bool>(); } set { Set(value); } }
    public bool tutorialovertakeagain { get { return Get<bool>(); } set { Set(value); } }
    public bool tutorialgarage { get { return Get<bool>(); } set { Set(value); } }
    public bool tutorialupgrade { get { return Get<bool>(); } set { Set(value); } }
    public bool tutroialfailed { get { return Get<bool>(); } set { Set(value); } }

    /// <summary>
    /// Bit i set: day i of the daily bonus was claimed.
    /// </summary>
    public int daily_bonus { get { return Get<int>(); } set { Set(value); } }
    /// <summary>
    /// Dates: ms ("null" until the first login) and seconds since 1970, as text.
    /// </summary>
    public string last_daily_bonus_claimed_date { get { return Get<string>(); } set { Set(value); } }
    public string last_login_date { get { return Get<string>(); } set { Set(value); } }
    public string police_chase_date { get { return Get<string>(); } set { Set(value); } }
    public string endless_date { get { return Get<string>(); } set { Set(value); } }
    public string time_trial_date { get { return Get<string>(); } set { Set(value); } }
    public int police_chase_playtimes { get { return Get<int>(); } set { Set(value); } }
    public int endless_playtimes { get { return Get<int>(); } set { Set(value); } }
    public int time_trial_playtimes { get { return Get<int>(); } set { Set(value); } }

    /// <summary>
    /// The day's quests "index_completed_claimed,…" ("null" until drawn) and the counters their
    /// conditions read.
    /// </summary>
    public string quest_state { get { return Get<string>(); } set { Set(value); } }
    public int quest_complete { get { return Get<int>(); } set { Set(value); } }
    public int login_time { get { return Get<int>(); } set { Set(value); } }
    public int die_times { get { return Get<int>(); } set { Set(value); } }
    public int overtake_car { get { return Get<int>(); } set { Set(value); } }
    public int row_overtake_car { get { return Get<int>(); } set { Set(value); } }
    public int play_time { get { return Get<int>(); } set { Set(value); } }
    public int police_chase_times { get { return Get<int>(); } set { Set(value); } }
    public int endless_times { get { return Get<int>(); } set { Set(value); } }
    public int time_trial_times { get { return Get<int>(); } set { Set(value); } }
    public int upgrade_times { get { return Get<int>(); } set { Set(value); } }
    public int color_times { get { return Get<int>(); } set { Set(value); } }
    public int consume_cash { get { return Get<int>(); } set { Set(value); } }
    public int consume_coin { get { return Get<int>(); } set { Set(value); } }
    public int recharge_time { get { return Get<int>(); } set { Set(value); } }
    public int get_cash_today { get { return Get<int>(); } set { Set(value); } }

    /// <summary>
    /// A key never stored reads as the type's default.
    /// </summary>
    public T GetKvPref<T>(string key)
    {
        Load();
        DbInfo info;
        if (!prefs.TryGetValue(key, out info)) return default(T);
        // The stored text is parsed to T with the invariant culture: "12" gives 12 for int and
        // "True" gives true for bool; text that does not parse as T throws.
        return (T)Convert.ChangeType(info.value, typeof(T), CultureInfo.InvariantCulture);
    }

    public void SetKvPref<T>(string key, T value)
    {
        Load();
        DbInfo info;
        // Written with the invariant culture so GetKvPref can parse it back: true becomes "True"
        // and 1.5f becomes "1.5", whatever the device's locale.
        string text = Convert.ToString(value, CultureInfo.InvariantCulture);
        if (prefs.TryGetValue(key, out info))
        {
            info.value = text;
            // An existing key updates its cached row in place. A new key gets a cached row and an
            // insert, so later sets of that key go to Update.
            model.Update<DbInfo>(info);
        }
        else
        {
            info = new DbInfo { key = key, value = text };
            prefs[key] = info;
            model.Insert<DbInfo>(info);
        }
        // Handlers run only after the store and the cache hold the new value.
        if (changed != null) changed(key);
    }

    public T GetKv<T>(string key)
    {
        Load();
        object value;
        // The stored object is cast directly, so it must be read as the type it was stored with: a
        // value stored as int and read as long throws.
        return mem.TryGetValue(key, out value) ? (T)value : default(T);
    }

    public void SetKv<T>(string key, T value)
    {
        Load();
        mem[key] = value;
        if (changed != null) changed(key);
    }

    private T Get<T>([CallerMemberName] string key = null)
    {
        return GetKvPref<T>(key);
    }

    private void Set<T>(T value, [CallerMemberName] string key = null)
    {
        SetKvPref(key, value);
    }

    private void Load()
    {
        // Same model instance: the caches are current.
        if (model == RouterDefault.ModelIns) return;
        model = RouterDefault.ModelIns;
        prefs = new Dictionary<string, DbInfo>();
        // A key that appears in several rows keeps the last one read.
        foreach (DbInfo info in model.SelectAll<DbInfo>()) prefs[info.key] = info;
        mem = new Dictionary<string, object>();
        // Handlers added for the previous model are dropped.
        changed = null;
    }
}
