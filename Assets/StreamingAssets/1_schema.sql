-- The game's tables: one per row class in jalriNor.Excel, a column per public field.
CREATE TABLE DbInfo (key TEXT PRIMARY KEY, value TEXT);
CREATE TABLE BikeShop (id TEXT PRIMARY KEY, flag INTEGER, icon TEXT, name TEXT, length INTEGER, width INTEGER,
  colorown TEXT, color INTEGER, priceC TEXT, MaxSpeed TEXT, power TEXT, handing TEXT, braking TEXT, ShiftSpeed TEXT,
  PRmin INTEGER, upgradeprice INTEGER, Idle REAL, Got INTEGER, Angle REAL, SpeedUp REAL);
CREATE TABLE CarParameter (name TEXT PRIMARY KEY, width INTEGER, length INTEGER, icon TEXT);
CREATE TABLE MissionInfo (Level INTEGER PRIMARY KEY, Levelname TEXT, Direction INTEGER, MissionType TEXT, Describe TEXT,
  Requirement REAL, Scene TEXT, PowerNeeded INTEGER, Star3 INTEGER, Star2 INTEGER, Star1 INTEGER, Weather TEXT,
  WeatherIcon TEXT, Period TEXT, time TEXT, StageBonus TEXT, Cash INTEGER, HighScore INTEGER);
CREATE TABLE PolicemodeInfo (Level INTEGER PRIMARY KEY, Levelname TEXT, Direction INTEGER, Scene TEXT, Star3 INTEGER,
  Star2 INTEGER, Star1 INTEGER, freetime INTEGER, Weather TEXT, Period TEXT, Star3bonus TEXT, Star2bonus TEXT,
  Star1bonus TEXT, price TEXT);
CREATE TABLE EndlessmodeInfo (id INTEGER PRIMARY KEY, Star3 INTEGER, Star2 INTEGER, Star1 INTEGER, freetime INTEGER,
  Star3bonus TEXT, Star2bonus TEXT, Star1bonus TEXT, price TEXT);
CREATE TABLE TimemodeInfo (id INTEGER PRIMARY KEY, Star3 INTEGER, Star2 INTEGER, Star1 INTEGER, freetime INTEGER,
  Bonus3 TEXT, Bonus2 TEXT, Bonus1 TEXT, price TEXT);
CREATE TABLE LevelUpInfo (level INTEGER PRIMARY KEY, exp INTEGER, prompt INTEGER, cash INTEGER, coin INTEGER);
CREATE TABLE QuestInfo (id INTEGER PRIMARY KEY, name TEXT, description TEXT, icon TEXT, condition TEXT,
  cashprice INTEGER, coinprice INTEGER);
CREATE TABLE AchievementInfo (id INTEGER PRIMARY KEY, group_id TEXT, name TEXT, condition TEXT, isComplete INTEGER);
CREATE TABLE CashShop (id INTEGER PRIMARY KEY, num INTEGER, price REAL);
CREATE TABLE LTOInfo (id INTEGER PRIMARY KEY, good_id TEXT, good_count TEXT, Original_price REAL, price REAL,
  loop INTEGER, time REAL, finish INTEGER);
CREATE TABLE DailyRewardInfo (day INTEGER PRIMARY KEY, reward_id TEXT, reward_num INTEGER, icon TEXT);
