-- The shipped game data: plain invented rows. Road sections: Map/Road1, Map/Road2 (templates
-- Mission/Road1_0, Mission/Road1_1, Mission/Road2_0, and Mission/Road1_2 with a police car for the
-- police chase); traffic cars: Car/Sedan, Car/Truck, Car/Bus, Car/Jeep, Car/Police.

INSERT INTO DbInfo VALUES
('steer', 'Lift'),
('throttle', 'Manual'),
('cash', '1000'),
('coin', '10'),
('music', 'True'),
('sound', 'True'),
('notification', '1'),
('quest_state', 'null'),
('game_install_date', 'null'),
('last_login_date', 'null'),
('last_daily_bonus_claimed_date', '0'),
('police_chase_date', '0'),
('endless_date', '0'),
('time_trial_date', '0');

INSERT INTO BikeShop VALUES
('Moto1', 0, 'moto1_icon', 'STREET 125', 2000, 750, '0', 0, '0_0', '120_6', '30_60_1_4.5', '450_700_1_4', '45_90_1_3', '30_60_90_120', 100, 300, 10, 1, 1.5, 1),
('Moto2', 1, 'moto2_icon', 'ROADSTER 400', 2050, 760, '0', 0, '3000_0', '140_7', '36_72_1_5', '500_750_1_4.5', '50_100_1_3.5', '35_70_105_140', 150, 600, 11, 0, 1.4, 1),
('Moto3', 2, 'moto3_icon', 'SPORT 600', 2100, 720, '0', 0, '0_60', '160_8', '42_84_1_5.5', '550_800_1_5', '55_110_1_4', '40_80_120_160', 200, 900, 12, 0, 1.3, 1),
('Moto4', 3, 'moto4_icon', 'SUPER 1000', 2150, 730, '0', 0, '12000_0', '180_9', '48_96_1_6', '600_850_1_5.5', '60_120_1_4.5', '45_90_135_180', 250, 1200, 13, 0, 1.2, 1);

INSERT INTO CarParameter VALUES
('Sedan', 1800, 4500, 'car_sedan'),
('Truck', 2500, 8000, 'car_truck'),
('Bus', 2500, 11000, 'car_bus'),
('Jeep', 1900, 4700, 'car_jeep'),
('Police', 1900, 4800, 'car_police');

INSERT INTO MissionInfo VALUES
(1, 'LEVEL 1', 0, 'Finish', 'RIDE 2 KM, EACH KM IN 45 S', 2, 'Road1_0,Road1_1,Road2_0,Road1_0', 100, 3000, 2000, 1000, 'Sun_0', 'icon_sun', 'morning', '45_45', '1_3_0.5', 200, 0),
(2, 'LEVEL 2', 0, 'Overtake', 'OVERTAKE 10 CARS IN 60 S', 10, 'Road1_1,Road2_0/1_120_12,Road1_0,Road2_0', 105, 3200, 2150, 1100, 'Sun_0', 'icon_sun', 'moon', '60', '1_3_0.5', 220, 0),
(3, 'LEVEL 3', 1, 'xKM', 'RIDE 1.5 KM IN 70 S', 1.5, 'Road2_0,Road1_0,Road1_1,Road2_0/2_120_12,Road1_0', 110, 3400, 2300, 1200, 'Sun_0', 'icon_sun', 'night', '70', '1_3_0.5', 240, 0),
(4, 'LEVEL 4', 0, 'Combo', 'OVERTAKE 4 CARS IN A ROW IN 60 S', 4, 'Road1_0,Road1_1,Road2_0,Road1_0', 115, 3600, 2450, 1300, 'Rain_0.6', 'icon_rain', 'morning', '60', '1_3_0.5', 260, 0),
(5, 'LEVEL 5', 0, 'Bonus', 'STAY ON THE ROAD 60 S, OVERTAKES EARN CASH', 60, 'Road1_1,Road2_0/1_120_12,Road1_0,Road2_0', 120, 3800, 2600, 1400, 'Sun_0', 'icon_sun', 'moon', '60', '1_3_0.5', 280, 0),
(6, 'LEVEL 6', 1, 'Finish', 'RIDE 2 KM, EACH KM IN 45 S', 2, 'Road2_0,Road1_0,Road1_1,Road2_0/2_120_12,Road1_0', 125, 4000, 2750, 1500, 'Sun_0', 'icon_sun', 'night', '45_45', '1_3_0.5', 300, 0),
(7, 'LEVEL 7', 0, 'Overtake', 'OVERTAKE 12 CARS IN 60 S', 12, 'Road1_0,Road1_1,Road2_0,Road1_0', 130, 4200, 2900, 1600, 'Sun_0', 'icon_sun', 'morning', '60', '1_3_0.5', 320, 0),
(8, 'LEVEL 8', 0, 'xKM', 'RIDE 2 KM IN 70 S', 2.0, 'Road1_1,Road2_0/1_120_12,Road1_0,Road2_0', 135, 4400, 3050, 1700, 'Rain_0.6', 'icon_rain', 'moon', '70', '1_3_0.5', 340, 0),
(9, 'LEVEL 9', 1, 'Combo', 'OVERTAKE 5 CARS IN A ROW IN 60 S', 5, 'Road2_0,Road1_0,Road1_1,Road2_0/2_120_12,Road1_0', 140, 4600, 3200, 1800, 'Sun_0', 'icon_sun', 'night', '60', '1_3_0.5', 360, 0),
(10, 'LEVEL 10', 0, 'Bonus', 'STAY ON THE ROAD 70 S, OVERTAKES EARN CASH', 70, 'Road1_0,Road1_1,Road2_0,Road1_0', 145, 4800, 3350, 1900, 'Sun_0', 'icon_sun', 'morning', '60', '1_3_0.5', 380, 0),
(11, 'LEVEL 11', 0, 'Finish', 'RIDE 2 KM, EACH KM IN 45 S', 2, 'Road1_1,Road2_0/1_120_12,Road1_0,Road2_0', 150, 5000, 3500, 2000, 'Sun_0', 'icon_sun', 'moon', '45_45', '1_3_0.5', 400, 0),
(12, 'LEVEL 12', 1, 'Overtake', 'OVERTAKE 14 CARS IN 60 S', 14, 'Road2_0,Road1_0,Road1_1,Road2_0/2_120_12,Road1_0', 155, 5200, 3650, 2100, 'Rain_0.6', 'icon_rain', 'night', '60', '1_3_0.5', 420, 0),
(13, 'LEVEL 13', 0, 'xKM', 'RIDE 2.5 KM IN 70 S', 2.5, 'Road1_0,Road1_1,Road2_0,Road1_0', 160, 5400, 3800, 2200, 'Sun_0', 'icon_sun', 'morning', '70', '1_3_0.5', 440, 0),
(14, 'LEVEL 14', 0, 'Combo', 'OVERTAKE 6 CARS IN A ROW IN 60 S', 6, 'Road1_1,Road2_0/1_120_12,Road1_0,Road2_0', 165, 5600, 3950, 2300, 'Sun_0', 'icon_sun', 'moon', '60', '1_3_0.5', 460, 0),
(15, 'LEVEL 15', 1, 'Bonus', 'STAY ON THE ROAD 80 S, OVERTAKES EARN CASH', 80, 'Road2_0,Road1_0,Road1_1,Road2_0/2_120_12,Road1_0', 170, 5800, 4100, 2400, 'Sun_0', 'icon_sun', 'night', '60', '1_3_0.5', 480, 0),
(16, 'LEVEL 16', 0, 'Finish', 'RIDE 3 KM, EACH KM IN 45 S', 3, 'Road1_0,Road1_1,Road2_0,Road1_0', 175, 6000, 4250, 2500, 'Rain_0.6', 'icon_rain', 'morning', '45_45_45', '1_3_0.5', 500, 0),
(17, 'LEVEL 17', 0, 'Overtake', 'OVERTAKE 16 CARS IN 60 S', 16, 'Road1_1,Road2_0/1_120_12,Road1_0,Road2_0', 180, 6200, 4400, 2600, 'Sun_0', 'icon_sun', 'moon', '60', '1_3_0.5', 520, 0),
(18, 'LEVEL 18', 1, 'xKM', 'RIDE 3 KM IN 70 S', 3.0, 'Road2_0,Road1_0,Road1_1,Road2_0/2_120_12,Road1_0', 185, 6400, 4550, 2700, 'Sun_0', 'icon_sun', 'night', '70', '1_3_0.5', 540, 0),
(19, 'LEVEL 19', 0, 'Combo', 'OVERTAKE 7 CARS IN A ROW IN 60 S', 7, 'Road1_0,Road1_1,Road2_0,Road1_0', 190, 6600, 4700, 2800, 'Sun_0', 'icon_sun', 'morning', '60', '1_3_0.5', 560, 0),
(20, 'LEVEL 20', 0, 'Bonus', 'STAY ON THE ROAD 90 S, OVERTAKES EARN CASH', 90, 'Road1_1,Road2_0/1_120_12,Road1_0,Road2_0', 195, 6800, 4850, 2900, 'Rain_0.6', 'icon_rain', 'moon', '60', '1_3_0.5', 580, 0),
(21, 'LEVEL 21', 1, 'Finish', 'RIDE 3 KM, EACH KM IN 45 S', 3, 'Road2_0,Road1_0,Road1_1,Road2_0/2_120_12,Road1_0', 200, 7000, 5000, 3000, 'Sun_0', 'icon_sun', 'night', '45_45_45', '1_3_0.5', 600, 0),
(22, 'LEVEL 22', 0, 'Overtake', 'OVERTAKE 18 CARS IN 60 S', 18, 'Road1_0,Road1_1,Road2_0,Road1_0', 205, 7200, 5150, 3100, 'Sun_0', 'icon_sun', 'morning', '60', '1_3_0.5', 620, 0),
(23, 'LEVEL 23', 0, 'xKM', 'RIDE 3.5 KM IN 70 S', 3.5, 'Road1_1,Road2_0/1_120_12,Road1_0,Road2_0', 210, 7400, 5300, 3200, 'Sun_0', 'icon_sun', 'moon', '70', '1_3_0.5', 640, 0),
(24, 'LEVEL 24', 1, 'Combo', 'OVERTAKE 8 CARS IN A ROW IN 60 S', 8, 'Road2_0,Road1_0,Road1_1,Road2_0/2_120_12,Road1_0', 215, 7600, 5450, 3300, 'Rain_0.6', 'icon_rain', 'night', '60', '1_3_0.5', 660, 0),
(25, 'LEVEL 25', 0, 'Bonus', 'STAY ON THE ROAD 100 S, OVERTAKES EARN CASH', 100, 'Road1_0,Road1_1,Road2_0,Road1_0', 220, 7800, 5600, 3400, 'Sun_0', 'icon_sun', 'morning', '60', '1_3_0.5', 680, 0),
(26, 'LEVEL 26', 0, 'Finish', 'RIDE 3 KM, EACH KM IN 45 S', 3, 'Road1_1,Road2_0/1_120_12,Road1_0,Road2_0', 225, 8000, 5750, 3500, 'Sun_0', 'icon_sun', 'moon', '45_45_45', '1_3_0.5', 700, 0),
(27, 'LEVEL 27', 1, 'Overtake', 'OVERTAKE 20 CARS IN 60 S', 20, 'Road2_0,Road1_0,Road1_1,Road2_0/2_120_12,Road1_0', 230, 8200, 5900, 3600, 'Sun_0', 'icon_sun', 'night', '60', '1_3_0.5', 720, 0),
(28, 'LEVEL 28', 0, 'xKM', 'RIDE 4 KM IN 70 S', 4.0, 'Road1_0,Road1_1,Road2_0,Road1_0', 235, 8400, 6050, 3700, 'Rain_0.6', 'icon_rain', 'morning', '70', '1_3_0.5', 740, 0),
(29, 'LEVEL 29', 0, 'Combo', 'OVERTAKE 9 CARS IN A ROW IN 60 S', 9, 'Road1_1,Road2_0/1_120_12,Road1_0,Road2_0', 240, 8600, 6200, 3800, 'Sun_0', 'icon_sun', 'moon', '60', '1_3_0.5', 760, 0),
(30, 'LEVEL 30', 1, 'Bonus', 'STAY ON THE ROAD 110 S, OVERTAKES EARN CASH', 110, 'Road2_0,Road1_0,Road1_1,Road2_0/2_120_12,Road1_0', 245, 8800, 6350, 3900, 'Sun_0', 'icon_sun', 'night', '60', '1_3_0.5', 780, 0),
(31, 'LEVEL 31', 0, 'Finish', 'RIDE 4 KM, EACH KM IN 45 S', 4, 'Road1_0,Road1_1,Road2_0,Road1_0', 250, 9000, 6500, 4000, 'Sun_0', 'icon_sun', 'morning', '45_45_45_45', '1_3_0.5', 800, 0),
(32, 'LEVEL 32', 0, 'Overtake', 'OVERTAKE 22 CARS IN 60 S', 22, 'Road1_1,Road2_0/1_120_12,Road1_0,Road2_0', 255, 9200, 6650, 4100, 'Rain_0.6', 'icon_rain', 'moon', '60', '1_3_0.5', 820, 0),
(33, 'LEVEL 33', 1, 'xKM', 'RIDE 4.5 KM IN 70 S', 4.5, 'Road2_0,Road1_0,Road1_1,Road2_0/2_120_12,Road1_0', 260, 9400, 6800, 4200, 'Sun_0', 'icon_sun', 'night', '70', '1_3_0.5', 840, 0),
(34, 'LEVEL 34', 0, 'Combo', 'OVERTAKE 10 CARS IN A ROW IN 60 S', 10, 'Road1_0,Road1_1,Road2_0,Road1_0', 265, 9600, 6950, 4300, 'Sun_0', 'icon_sun', 'morning', '60', '1_3_0.5', 860, 0),
(35, 'LEVEL 35', 0, 'Bonus', 'STAY ON THE ROAD 120 S, OVERTAKES EARN CASH', 120, 'Road1_1,Road2_0/1_120_12,Road1_0,Road2_0', 270, 9800, 7100, 4400, 'Sun_0', 'icon_sun', 'moon', '60', '1_3_0.5', 880, 0),
(36, 'LEVEL 36', 1, 'Finish', 'RIDE 4 KM, EACH KM IN 45 S', 4, 'Road2_0,Road1_0,Road1_1,Road2_0/2_120_12,Road1_0', 275, 10000, 7250, 4500, 'Rain_0.6', 'icon_rain', 'night', '45_45_45_45', '1_3_0.5', 900, 0),
(37, 'LEVEL 37', 0, 'Overtake', 'OVERTAKE 24 CARS IN 60 S', 24, 'Road1_0,Road1_1,Road2_0,Road1_0', 280, 10200, 7400, 4600, 'Sun_0', 'icon_sun', 'morning', '60', '1_3_0.5', 920, 0),
(38, 'LEVEL 38', 0, 'xKM', 'RIDE 5 KM IN 70 S', 5.0, 'Road1_1,Road2_0/1_120_12,Road1_0,Road2_0', 285, 10400, 7550, 4700, 'Sun_0', 'icon_sun', 'moon', '70', '1_3_0.5', 940, 0),
(39, 'LEVEL 39', 1, 'Combo', 'OVERTAKE 11 CARS IN A ROW IN 60 S', 11, 'Road2_0,Road1_0,Road1_1,Road2_0/2_120_12,Road1_0', 290, 10600, 7700, 4800, 'Sun_0', 'icon_sun', 'night', '60', '1_3_0.5', 960, 0),
(40, 'LEVEL 40', 0, 'Bonus', 'STAY ON THE ROAD 130 S, OVERTAKES EARN CASH', 130, 'Road1_0,Road1_1,Road2_0,Road1_0', 295, 10800, 7850, 4900, 'Rain_0.6', 'icon_rain', 'morning', '60', '1_3_0.5', 980, 0),
(41, 'LEVEL 41', 0, 'Finish', 'RIDE 4 KM, EACH KM IN 45 S', 4, 'Road1_1,Road2_0/1_120_12,Road1_0,Road2_0', 300, 11000, 8000, 5000, 'Sun_0', 'icon_sun', 'moon', '45_45_45_45', '1_3_0.5', 1000, 0),
(42, 'LEVEL 42', 1, 'Overtake', 'OVERTAKE 26 CARS IN 60 S', 26, 'Road2_0,Road1_0,Road1_1,Road2_0/2_120_12,Road1_0', 305, 11200, 8150, 5100, 'Sun_0', 'icon_sun', 'night', '60', '1_3_0.5', 1020, 0),
(43, 'LEVEL 43', 0, 'xKM', 'RIDE 5.5 KM IN 70 S', 5.5, 'Road1_0,Road1_1,Road2_0,Road1_0', 310, 11400, 8300, 5200, 'Sun_0', 'icon_sun', 'morning', '70', '1_3_0.5', 1040, 0),
(44, 'LEVEL 44', 0, 'Combo', 'OVERTAKE 12 CARS IN A ROW IN 60 S', 12, 'Road1_1,Road2_0/1_120_12,Road1_0,Road2_0', 315, 11600, 8450, 5300, 'Rain_0.6', 'icon_rain', 'moon', '60', '1_3_0.5', 1060, 0),
(45, 'LEVEL 45', 1, 'Bonus', 'STAY ON THE ROAD 140 S, OVERTAKES EARN CASH', 140, 'Road2_0,Road1_0,Road1_1,Road2_0/2_120_12,Road1_0', 320, 11800, 8600, 5400, 'Sun_0', 'icon_sun', 'night', '60', '1_3_0.5', 1080, 0);

INSERT INTO PolicemodeInfo VALUES
(1, 'CITY CHASE', 0, 'Road1_0,Road1_2,Road1_1/1_200_15,Road1_2', 5000, 3000, 1500, 2, 'Sun_0', 'moon', 'cash_800', 'cash_500', 'cash_200', 'gold,2_3_5'),
(2, 'NIGHT CHASE', 1, 'Road2_0,Road1_2,Road1_0/2_200_15,Road1_2', 5000, 3000, 1500, 2, 'Rain_0.5', 'night', 'cash_800', 'cash_500', 'cash_200', 'gold,2_3_5'),
(3, 'MORNING CHASE', 0, 'Road1_1,Road1_2,Road1_0/1_200_15,Road1_2', 5000, 3000, 1500, 2, 'Sun_0', 'morning', 'cash_800', 'cash_500', 'cash_200', 'gold,2_3_5');

INSERT INTO EndlessmodeInfo VALUES
(1, 6000, 4000, 2000, 2, 'gold_5', 'cash_600', 'cash_300', 'cash,300_500_800');

INSERT INTO TimemodeInfo VALUES
(1, 4000, 2500, 1200, 3, 'gold_4', 'cash_500', 'cash_250', 'cash,200_400_600');

INSERT INTO LevelUpInfo VALUES
(2, 100, 1, 200, 1),
(3, 200, 12, 300, 1),
(4, 300, 2, 400, 1),
(5, 400, 0, 500, 1),
(6, 500, 3, 600, 2),
(7, 600, 13, 700, 2),
(8, 700, 0, 800, 2),
(9, 800, 0, 900, 2),
(10, 900, 14, 1000, 3),
(11, 1000, 0, 1100, 3),
(12, 1100, 0, 1200, 3),
(13, 1200, 0, 1300, 3),
(14, 1300, 0, 1400, 4),
(15, 1400, 0, 1500, 4),
(16, 1500, 0, 1600, 4),
(17, 1600, 0, 1700, 4),
(18, 1700, 0, 1800, 5),
(19, 1800, 0, 1900, 5),
(20, 1900, 0, 2000, 5),
(21, 999999999, 0, 2100, 5);

INSERT INTO QuestInfo VALUES
(1, 'OVERTAKER', 'OVERTAKE 30 CARS', 'quest_overtake', 'overtake_car >= 30', 500, 0),
(2, 'IN A ROW', 'OVERTAKE 5 CARS IN A ROW', 'quest_combo', 'row_overtake_car >= 5', 0, 2),
(3, 'RIDER', 'RIDE FOR 3 MINUTES', 'quest_play', 'play_time >= 180', 300, 0),
(4, 'MECHANIC', 'UPGRADE A BIKE', 'quest_upgrade', 'upgrade_times >= 1', 400, 0),
(5, 'SPENDER', 'SPEND 1000 CASH', 'quest_cash', 'consume_cash >= 1000', 0, 3),
(6, 'CHASER', 'PLAY POLICE CHASE OR ENDLESS', 'quest_police', 'police_chase_times >= 1 || endless_times >= 1', 600, 0),
(7, 'PAINTER', 'PAINT A BIKE', 'quest_color', 'color_times >= 1', 300, 0),
(8, 'REGULAR', 'STAY IN THE GAME FOR 10 MINUTES', 'quest_login', 'login_time >= 600', 0, 2);

INSERT INTO AchievementInfo VALUES
(1, '0', 'FIRST 100 OVERTAKES', 'overtake_car >= 100', 0),
(2, '0', 'STREAK OF 10', 'row_overtake_car >= 10', 0),
(3, '1', 'RIDE FOR 10 MINUTES', 'play_time >= 600', 0),
(4, '1', 'ALL QUESTS OF A DAY', 'quest_complete >= 4', 0);

INSERT INTO CashShop VALUES
(0, 1000, 0.99),
(1, 5500, 4.99),
(2, 12000, 9.99),
(3, 25000, 19.99),
(4, 65000, 49.99),
(5, 140000, 99.99),
(6, 10, 0.99),
(7, 55, 4.99),
(8, 120, 9.99),
(9, 250, 19.99),
(10, 650, 49.99),
(11, 1400, 99.99);

INSERT INTO LTOInfo VALUES
(0, '2', '1', 9.99, 2.99, 0, 24, 0),
(1, 'icon_buck6,icon_gold6', '20000,50', 19.99, 4.99, 0, 24, 0),
(2, 'icon_buck6,icon_gold6,3', '10000,20,1', 29.99, 9.99, 0, 24, 0),
(3, 'icon_buck6', '15000', 9.99, 1.99, 1, 12, 0),
(4, 'icon_gold6', '60', 9.99, 1.99, 1, 12, 0),
(5, 'icon_buck6,1', '5000,1', 14.99, 3.99, 1, 12, 0);

INSERT INTO DailyRewardInfo VALUES
(1, 'cash', 200, 'icon_buck1'),
(2, 'cash', 300, 'icon_buck1'),
(3, 'coin', 2, 'icon_gold1'),
(4, 'cash', 500, 'icon_buck1'),
(5, 'coin', 3, 'icon_gold1'),
(6, 'cash', 800, 'icon_buck1'),
(7, 'coin', 5, 'icon_gold1');
