-- dolDB: the game's read-only data (card, level, rune, skill ... tables read through src/DAO).
-- Build: sqlite3 dolDB.db < dolDB.sql
-- Card ids are typeNumber*2000 + quality*100 + level (BonusItem takes firstCardId/2000 as the type);
-- every card level is a row, upgradeId is the next level's row (0 = max level of that quality).
-- Max card level per quality follows GlobalInfo.Quality2MaxLevel (E quality cards keep level 1).

CREATE TABLE levelinfo (levelId INTEGER PRIMARY KEY, name TEXT, sectionId INTEGER, energy INTEGER, levelLimit INTEGER,
  waveId1 INTEGER, waveId2 INTEGER, waveId3 INTEGER, numberLimit INTEGER, refreshCycle INTEGER, refreshTime TEXT,
  expReward INTEGER, moneyReward INTEGER, img1 TEXT, bossId INTEGER, difficult INTEGER, isEvent INTEGER DEFAULT 0, frontLevelId INTEGER DEFAULT 0);
CREATE TABLE player (level INTEGER PRIMARY KEY, exp INTEGER, friendCount INTEGER, energyReward INTEGER, governing INTEGER, formation INTEGER, cardBat INTEGER);
CREATE TABLE scenario (levelId INTEGER, waveId INTEGER, scenarioId INTEGER, eventType INTEGER, camp INTEGER, cardId INTEGER,
  talkPosition INTEGER, talkContent TEXT, inFormation INTEGER, position INTEGER);
CREATE TABLE card (id INTEGER PRIMARY KEY, name TEXT, typeNumber INTEGER, quality INTEGER, qualityMax INTEGER, level INTEGER, upgradeId INTEGER,
  job INTEGER, isBoss INTEGER, sortId INTEGER, atk INTEGER, def INTEGER, hp INTEGER, governing INTEGER, initialStar INTEGER, runeCount INTEGER,
  skill INTEGER, normalSkillId INTEGER, bigImg TEXT, headImg TEXT, fightImg INTEGER, baseBehind TEXT, baseFront TEXT, horizontal INTEGER, vertical INTEGER, special TEXT);
CREATE INDEX card_type ON card (typeNumber, quality, level);
CREATE TABLE cardexp (quality INTEGER, level INTEGER, exp INTEGER, gameMoney INTEGER, outputExp INTEGER, price INTEGER, PRIMARY KEY (quality, level));
CREATE TABLE cardexpsp (id INTEGER PRIMARY KEY, outputExp INTEGER, price INTEGER);
CREATE TABLE cardfragment (cardFragmentId INTEGER PRIMARY KEY, cardId INTEGER, fragmentCount INTEGER);
CREATE TABLE cardinformation (typeNumber INTEGER PRIMARY KEY, explain TEXT, deathTalk TEXT, getInfo_1 TEXT, getInfo_2 TEXT, getInfo_3 TEXT, getInfo_4 TEXT);
CREATE TABLE cardregister (quality INTEGER, row INTEGER, typeNumber1 INTEGER, typeNumber2 INTEGER, typeNumber3 INTEGER, itemKind INTEGER, itemId INTEGER, PRIMARY KEY (quality, row));
CREATE TABLE formation (id INTEGER PRIMARY KEY, name TEXT, information TEXT, position TEXT);
CREATE TABLE rune (id INTEGER PRIMARY KEY, name TEXT, type INTEGER, quality INTEGER, level INTEGER, exp INTEGER, outputExp INTEGER, runeValue INTEGER, upgradeId INTEGER,
  img TEXT, sellPrice INTEGER, flagmentCount INTEGER);
CREATE TABLE skill (id INTEGER PRIMARY KEY, name TEXT, explaine TEXT, skillStar INTEGER, isSkillStar INTEGER, skillAction TEXT, target INTEGER, buff1 INTEGER, buff2 INTEGER,
  buffIcon1 TEXT, buffIcon2 TEXT, buffEffect TEXT, attackResource TEXT, flyResource TEXT, hitResource TEXT, fullResource TEXT, sceneResource TEXT);
CREATE TABLE strengthen (strType INTEGER, strLevel INTEGER, cardLevel INTEGER, gameMoney INTEGER, stoneCount INTEGER, perAdd INTEGER, absAdd INTEGER, decomCount INTEGER, PRIMARY KEY (strType, strLevel));
CREATE TABLE section (sectionId INTEGER PRIMARY KEY, type INTEGER, sectionName TEXT, levelLimit INTEGER);
CREATE TABLE wave (waveId INTEGER PRIMARY KEY, formationId INTEGER, card1 INTEGER, card2 INTEGER, card3 INTEGER, card4 INTEGER, card5 INTEGER,
  friend1 INTEGER, friend2 INTEGER, friend3 INTEGER, friend4 INTEGER, friend5 INTEGER);

-- Card types, one per typeNumber: 12 of each quality (E 1-12 soldiers, D 13-24, C 25-36, B 37-48, A 49-60, S 61-72, S+ 73-84),
-- 85/86 the special exp-material and sale cards, 87-90 the level bosses.
-- qualityMax: a D..S type also has rows one quality up (break-through); onlyLevel <> 0: the type has that one level only.
-- atk/def/hp are the level-1 values at the type's own quality.
CREATE TEMP TABLE cardtype (typeNumber INTEGER, name TEXT, quality INTEGER, qualityMax INTEGER, job INTEGER, atk INTEGER, def INTEGER, hp INTEGER,
  isBoss INTEGER, onlyLevel INTEGER, special TEXT, fightImg INTEGER, baseBehind TEXT, baseFront TEXT, horizontal INTEGER, vertical INTEGER);
INSERT INTO cardtype VALUES
(1,'步兵',0,0,0,69,42,345,0,0,'',256,'','',0,0),
(2,'弓兵',0,0,1,78,40,300,0,0,'',256,'','',0,0),
(3,'枪兵',0,0,0,75,46,375,0,0,'',256,'','',0,0),
(4,'骑兵',0,0,0,78,48,390,0,0,'',256,'','',0,0),
(5,'盾兵',0,0,0,66,40,330,0,0,'',256,'','',0,0),
(6,'弩兵',0,0,1,75,38,285,0,0,'',256,'','',0,0),
(7,'刀兵',0,0,0,72,44,360,0,0,'',256,'','',0,0),
(8,'斥候',0,0,1,81,42,315,0,0,'',256,'','',0,0),
(9,'术士',0,0,2,90,40,330,0,0,'',256,'','',0,0),
(10,'医兵',0,0,2,78,32,270,0,0,'',256,'','',0,0),
(11,'戟兵',0,0,0,69,42,345,0,0,'',256,'','',0,0),
(12,'工兵',0,0,1,78,40,300,0,0,'',256,'','',0,0),
(13,'廖化',1,2,0,119,76,595,0,0,'',256,'','',0,0),
(14,'周仓',1,2,0,122,78,610,0,0,'',256,'','',0,0),
(15,'关平',1,2,0,110,70,550,0,0,'',256,'','',0,0),
(16,'糜芳',1,2,1,123,65,465,0,0,'',256,'','',0,0),
(17,'孙乾',1,2,2,136,60,480,0,0,'',256,'','',0,0),
(18,'简雍',1,2,2,139,62,495,0,0,'',256,'','',0,0),
(19,'陈到',1,2,0,122,78,610,0,0,'',256,'','',0,0),
(20,'王平',1,2,1,120,63,450,0,0,'',256,'','',0,0),
(21,'马谡',1,2,2,133,58,465,0,0,'',256,'','',0,0),
(22,'蒋琬',1,2,2,136,60,480,0,0,'',256,'','',0,0),
(23,'费祎',1,2,2,139,62,495,0,0,'',256,'','',0,0),
(24,'董允',1,2,1,132,71,510,0,0,'',256,'','',0,0),
(25,'韩当',2,3,0,154,100,770,0,0,'',256,'','',0,0),
(26,'蒋钦',2,3,0,157,102,785,0,0,'',256,'','',0,0),
(27,'凌统',2,3,0,160,104,800,0,0,'',256,'','',0,0),
(28,'徐盛',2,3,1,177,96,675,0,0,'',256,'','',0,0),
(29,'丁奉',2,3,1,180,98,690,0,0,'',256,'','',0,0),
(30,'潘璋',2,3,0,154,100,770,0,0,'',256,'','',0,0),
(31,'朱然',2,3,1,171,92,645,0,0,'',256,'','',0,0),
(32,'吕范',2,3,2,188,84,660,0,0,'',256,'','',0,0),
(33,'李典',2,3,0,163,106,815,0,0,'',256,'','',0,0),
(34,'乐进',2,3,0,166,108,830,0,0,'',256,'','',0,0),
(35,'于禁',2,3,1,168,90,630,0,0,'',256,'','',0,0),
(36,'曹洪',2,3,0,157,102,785,0,0,'',256,'','',0,0),
(37,'程普',3,4,0,215,134,1075,0,0,'',256,'','',0,0),
(38,'黄盖',3,4,0,218,136,1090,0,0,'',256,'','',0,0),
(39,'周泰',3,4,0,221,138,1105,0,0,'',256,'','',0,0),
(40,'甘宁',3,4,0,209,130,1045,0,0,'',256,'','',0,0),
(41,'太史慈',3,4,1,231,119,870,0,0,'',256,'','',0,0),
(42,'鲁肃',3,4,2,253,108,885,0,0,'',256,'','',0,0),
(43,'张郃',3,4,0,218,136,1090,0,0,'',256,'','',0,0),
(44,'徐晃',3,4,0,221,138,1105,0,0,'',256,'','',0,0),
(45,'庞德',3,4,0,209,130,1045,0,0,'',256,'','',0,0),
(46,'马岱',3,4,1,231,119,870,0,0,'',256,'','',0,0),
(47,'关兴',3,4,0,215,134,1075,0,0,'',256,'','',0,0),
(48,'张苞',3,4,0,218,136,1090,0,0,'',256,'','',0,0),
(49,'夏侯惇',4,5,0,287,178,1435,0,0,'',256,'','',0,0),
(50,'夏侯渊',4,5,1,300,153,1125,0,0,'',256,'','',0,0),
(51,'许褚',4,5,0,278,172,1390,0,0,'',256,'','',0,0),
(52,'典韦',4,5,0,281,174,1405,0,0,'',256,'','',0,0),
(53,'张辽',4,5,0,284,176,1420,0,0,'',256,'','',0,0),
(54,'黄忠',4,5,1,312,161,1185,0,0,'',256,'','',0,0),
(55,'魏延',4,5,0,275,170,1375,0,0,'',256,'','',0,0),
(56,'姜维',4,5,2,328,138,1140,0,0,'',256,'','',0,0),
(57,'陆逊',4,5,2,331,140,1155,0,0,'',256,'','',0,0),
(58,'吕蒙',4,5,2,334,142,1170,0,0,'',256,'','',0,0),
(59,'孙策',4,5,0,287,178,1435,0,0,'',256,'','',0,0),
(60,'孙坚',4,5,0,275,170,1375,0,0,'',256,'','',0,0),
(61,'关羽',5,6,0,355,222,1775,0,0,'',256,'','',0,0),
(62,'张飞',5,6,0,358,224,1790,0,0,'',256,'','',0,0),
(63,'赵云',5,6,0,361,226,1805,0,0,'',256,'','',0,0),
(64,'马超',5,6,0,364,228,1820,0,0,'',256,'','',0,0),
(65,'周瑜',5,6,2,416,176,1440,0,0,'',256,'','',0,0),
(66,'司马懿',5,6,2,419,178,1455,0,0,'',256,'','',0,0),
(67,'郭嘉',5,6,2,422,180,1470,0,0,'',256,'','',0,0),
(68,'荀彧',5,6,2,425,182,1485,0,0,'',256,'','',0,0),
(69,'庞统',5,6,2,428,184,1500,0,0,'',256,'','',0,0),
(70,'貂蝉',5,6,1,384,198,1440,0,0,'',256,'','',0,0),
(71,'孙尚香',5,6,1,387,200,1455,0,0,'',256,'','',0,0),
(72,'大乔',5,6,2,422,180,1470,0,0,'',256,'','',0,0),
(73,'吕布',6,6,0,449,286,2245,0,0,'',256,'','',0,0),
(74,'诸葛亮',6,6,2,532,232,1860,0,0,'',256,'','',0,0),
(75,'曹操',6,6,2,520,224,1800,0,0,'',256,'','',0,0),
(76,'刘备',6,6,1,483,254,1815,0,0,'',256,'','',0,0),
(77,'孙权',6,6,1,486,256,1830,0,0,'',256,'','',0,0),
(78,'董卓',6,6,0,449,286,2245,0,0,'',256,'','',0,0),
(79,'袁绍',6,6,1,492,260,1860,0,0,'',256,'','',0,0),
(80,'华佗',6,6,2,520,224,1800,0,0,'',256,'','',0,0),
(81,'左慈',6,6,2,523,226,1815,0,0,'',256,'','',0,0),
(82,'张角',6,6,2,526,228,1830,0,0,'',256,'','',0,0),
(83,'于吉',6,6,2,529,230,1845,0,0,'',256,'','',0,0),
(84,'小乔',6,6,1,492,260,1860,0,0,'',256,'','',0,0),
(85,'经验宝宝',1,1,0,10,10,100,0,1,'3,4',256,'','',0,0),
(86,'招财金牛',3,3,0,10,10,100,0,1,'1,3,4',256,'','',0,0),
(87,'黄巾力士',2,2,0,150,110,2400,1,10,'',320,'boss_bk','boss_fk',0,0),
(88,'张宝',3,3,2,200,130,3600,1,15,'',320,'boss_bk','boss_fk',0,0),
(89,'张梁',4,4,0,260,180,6000,2,30,'',384,'boss_bk','boss_fk',0,40),
(90,'华雄',3,3,0,230,150,4200,1,25,'',320,'boss_bk','boss_fk',0,0);

-- Max card level per quality, and the numbers 1..100.
CREATE TEMP TABLE qmax (quality INTEGER, maxLevel INTEGER);
INSERT INTO qmax VALUES (0,1),(1,40),(2,55),(3,70),(4,85),(5,100),(6,100);
CREATE TEMP TABLE lv (n INTEGER);
WITH RECURSIVE c(n) AS (SELECT 1 UNION ALL SELECT n + 1 FROM c WHERE n < 100) INSERT INTO lv SELECT n FROM c;

-- One row per type, quality (own .. qualityMax) and level. Stats grow 5% a level and 20% a quality step;
-- normal attack and active skill by job (0: 100 melee and a melee skill, 1: 200 arrow and an arrow skill, 2: 300-600 magic and a magic skill).
INSERT INTO card
SELECT t.typeNumber * 2000 + q.quality * 100 + lv.n, t.name, t.typeNumber, q.quality, t.qualityMax, lv.n,
  CASE WHEN t.onlyLevel = 0 AND lv.n < q.maxLevel THEN t.typeNumber * 2000 + q.quality * 100 + lv.n + 1 ELSE 0 END,
  t.job, t.isBoss, (6 - q.quality) * 100 + t.typeNumber,
  t.atk * (10 + 2 * (q.quality - t.quality)) * (19 + lv.n) / 200,
  t.def * (10 + 2 * (q.quality - t.quality)) * (19 + lv.n) / 200,
  t.hp * (10 + 2 * (q.quality - t.quality)) * (19 + lv.n) / 200,
  2 + 2 * q.quality, 1 + q.quality / 2, MIN(6, q.quality + 1),
  CASE t.job WHEN 0 THEN CASE t.typeNumber % 4 WHEN 0 THEN 1001 WHEN 1 THEN 1002 WHEN 2 THEN 1009 ELSE 1010 END
    WHEN 1 THEN CASE t.typeNumber % 3 WHEN 0 THEN 1003 WHEN 1 THEN 1004 ELSE 1011 END
    ELSE CASE t.typeNumber % 5 WHEN 0 THEN 1005 WHEN 1 THEN 1006 WHEN 2 THEN 1007 WHEN 3 THEN 1008 ELSE 1012 END END,
  CASE t.job WHEN 0 THEN 100 WHEN 1 THEN 200 ELSE 300 + t.typeNumber % 4 * 100 END,
  'card_' || t.typeNumber || '_' || q.quality, 'head_' || t.typeNumber || '_' || q.quality,
  t.fightImg, t.baseBehind, t.baseFront, t.horizontal, t.vertical, t.special
FROM cardtype t JOIN qmax q ON q.quality BETWEEN t.quality AND t.qualityMax
JOIN lv ON (t.onlyLevel = 0 AND lv.n <= q.maxLevel) OR lv.n = t.onlyLevel;

-- exp: cumulative exp to reach the level (the same for every quality, so a break-through keeps the card's exp);
-- gameMoney: money per material card when upgrading; outputExp: exp the card gives when eaten; price: sell price.
INSERT INTO cardexp
SELECT q.quality, lv.n, 50 * (lv.n - 1) * lv.n, 50 * (q.quality + 1) + 10 * lv.n, 20 * (q.quality + 1) * (q.quality + 1) + 5 * lv.n, 100 * (q.quality + 1) + 20 * lv.n
FROM qmax q JOIN lv ON lv.n <= q.maxLevel;

-- Special cards: 85 gives much exp when eaten, 86 sells for much money.
INSERT INTO cardexpsp VALUES (170101,1000,0),(172301,0,50000);

-- Strengthen to strLevel (strType 0 atk, 1 def, 2 hp): needs card level = strLevel, gameMoney and stoneCount for this step;
-- perAdd (% of the card's base value) and absAdd are the totals at this level; decomCount: stones back when melted.
INSERT INTO strengthen
SELECT s.n - 1, lv.n, lv.n, 1000 * lv.n, lv.n, 3 * lv.n, CASE s.n WHEN 3 THEN 25 ELSE 5 END * lv.n, lv.n * (lv.n + 1) / 2 * 4 / 5
FROM lv s JOIN lv ON lv.n <= 40 WHERE s.n <= 3;

INSERT INTO cardinformation
SELECT typeNumber,
  name || CASE job WHEN 0 THEN '，勇冠三军，冲锋陷阵所向披靡。' WHEN 1 THEN '，身手矫捷，百步穿杨。' ELSE '，足智多谋，运筹帷幄之中。' END || '/' || name || '的故事尚待书写。',
  CASE WHEN quality = 0 THEN '' ELSE '壮志未酬……' END,
  '普通关卡掉落', '友情抽卡获得', '元宝抽卡获得', '突破或精英关卡获得'
FROM cardtype;

-- B and better types can be combined from fragments (fragment id = typeNumber).
INSERT INTO cardfragment
SELECT typeNumber, typeNumber * 2000 + quality * 100 + 1, 10 * (quality - 2) FROM cardtype WHERE quality >= 3 AND typeNumber <= 84;

-- Card register book, qualities 1..4: three types of that quality a row, and the reward (itemKind 3 card, 6 fragment; itemId a card id).
INSERT INTO cardregister VALUES
(1,1,13,14,15,3,50201),(1,2,16,17,18,3,54201),(1,3,19,20,21,3,58201),(1,4,22,23,24,6,74301),
(2,1,25,26,27,3,74301),(2,2,28,29,30,3,76301),(2,3,31,32,33,3,78301),(2,4,34,35,36,6,98401),
(3,1,37,38,39,3,98401),(3,2,40,41,42,3,100401),(3,3,43,44,45,3,102401),(3,4,46,47,48,6,122501),
(4,1,49,50,51,3,122501),(4,2,52,53,54,3,124501),(4,3,55,56,57,3,126501),(4,4,58,59,60,6,146601);

-- position: the row of each of the 5 places (0 front, 1 back).
INSERT INTO formation VALUES
(1,'一字阵','五人并列前排，正面迎敌。','0,0,0,0,0'),
(2,'锋矢阵','前后交错，攻守兼备。','0,1,0,1,0'),
(3,'雁行阵','两翼与中军在后，诱敌深入。','1,0,1,0,1'),
(4,'鹤翼阵','前排两人，三人居后策应。','0,0,1,1,1'),
(5,'方圆阵','两人居后，三人在前坚守。','1,1,0,0,0'),
(6,'鱼鳞阵','一将在前，中军三人在后。','0,1,1,1,0');

-- Runes: id 1000 + type*10 + level; type = RuneType (0 atk, 1 def, 2 hp, 3 hit, 4 dodge, 5 crit, 6 toughness, 7 skill star).
-- exp: cumulative exp to reach the level; outputExp: base exp given when eaten; flagmentCount: rune fragments to combine one (level 1 only).
INSERT INTO rune VALUES
(1001,'攻击精魄',0,1,1,0,20,20,1002,'rune_0',500,10),(1002,'攻击精魄',0,2,2,100,40,40,1003,'rune_0',1000,0),(1003,'攻击精魄',0,3,3,300,60,70,0,'rune_0',1500,0),
(1011,'防御精魄',1,1,1,0,20,15,1012,'rune_1',500,10),(1012,'防御精魄',1,2,2,100,40,30,1013,'rune_1',1000,0),(1013,'防御精魄',1,3,3,300,60,50,0,'rune_1',1500,0),
(1021,'生命精魄',2,1,1,0,20,100,1022,'rune_2',500,10),(1022,'生命精魄',2,2,2,100,40,200,1023,'rune_2',1000,0),(1023,'生命精魄',2,3,3,300,60,350,0,'rune_2',1500,0),
(1031,'命中精魄',3,1,1,0,20,3,1032,'rune_3',500,10),(1032,'命中精魄',3,2,2,100,40,6,1033,'rune_3',1000,0),(1033,'命中精魄',3,3,3,300,60,10,0,'rune_3',1500,0),
(1041,'闪避精魄',4,1,1,0,20,3,1042,'rune_4',500,10),(1042,'闪避精魄',4,2,2,100,40,6,1043,'rune_4',1000,0),(1043,'闪避精魄',4,3,3,300,60,10,0,'rune_4',1500,0),
(1051,'暴击精魄',5,1,1,0,20,3,1052,'rune_5',500,10),(1052,'暴击精魄',5,2,2,100,40,6,1053,'rune_5',1000,0),(1053,'暴击精魄',5,3,3,300,60,10,0,'rune_5',1500,0),
(1061,'韧性精魄',6,1,1,0,20,3,1062,'rune_6',500,10),(1062,'韧性精魄',6,2,2,100,40,6,1063,'rune_6',1000,0),(1063,'韧性精魄',6,3,3,300,60,10,0,'rune_6',1500,0),
(1071,'龙鳞',7,2,1,0,30,1,1072,'rune_7',800,20),(1072,'龙鳞',7,3,2,150,60,1,1073,'rune_7',1600,0),(1073,'龙鳞',7,4,3,450,90,2,0,'rune_7',2400,0);

-- Skills: 100-600 normal attacks, 1001-1012 active skills, 13/17/21-23 buffs (buff1/buff2: 13 faint, 17 silence).
INSERT INTO skill VALUES
(100,'普通攻击','近身攻击一名敌人。',0,0,'action_melee',0,0,0,'','','','attack_melee','','hit_normal','',''),
(200,'射击','远程射击一名敌人。',0,0,'action_arrow',0,0,0,'','','','attack_arrow','fly_arrow','hit_arrow','',''),
(300,'火球术','以火焰攻击一名敌人。',0,0,'action_magic',0,0,0,'','','','attack_magic','fly_fire','hit_fire','',''),
(400,'寒冰术','以寒冰攻击一名敌人。',0,0,'action_magic',0,0,0,'','','','attack_magic','fly_ice','hit_ice','',''),
(500,'落雷术','以雷电攻击一名敌人。',0,0,'action_magic',0,0,0,'','','','attack_magic','fly_thunder','hit_thunder','',''),
(600,'妖风术','以狂风攻击一名敌人。',0,0,'action_magic',0,0,0,'','','','attack_magic','fly_wind','hit_wind','',''),
(1001,'猛击','全力一击，对一名敌人造成重创。',2,0,'action_melee',0,0,0,'','','','attack_slash','','hit_heavy','full_1001',''),
(1002,'影袭','如影随形，突袭一名敌人。',2,0,'action_melee_shadow',0,0,0,'','','','attack_shadow','','hit_heavy','full_1002',''),
(1003,'连珠箭','连射数箭，攻击一列敌人。',3,0,'action_arrow_interval',0,0,0,'','','','attack_arrow','fly_arrow','hit_arrow','full_1003',''),
(1004,'穿云箭','一箭穿云，攻击一名敌人并使其眩晕。',3,0,'action_arrow',0,13,0,'buff_faint','','effect_faint','attack_arrow','fly_arrow_big','hit_arrow','full_1004',''),
(1005,'烈焰','烈焰吞噬一名敌人。',3,0,'action_magic',0,0,0,'','','','attack_magic','fly_fire','hit_fire','full_1005',''),
(1006,'连环雷','雷电接连落下，攻击数名敌人。',4,0,'action_magic_interval',0,0,0,'','','','attack_magic','fly_thunder','hit_thunder','full_1006',''),
(1007,'火计','火烧连营，攻击全体敌人。',5,0,'action_magic_scene',0,0,0,'','','','attack_magic','','hit_fire','full_1007','scene_fire'),
(1008,'鼓舞','激励全军，提升己方攻击。',3,1,'action_magic_scene',1,0,0,'buff_atk_up','','effect_atk_up','attack_magic','','','full_1008','scene_heal'),
(1009,'震慑','怒喝一声，使敌人沉默。',3,2,'action_melee',0,17,0,'buff_silence','','effect_silence','attack_slash','','hit_heavy','full_1009',''),
(1010,'破甲','击破敌人铠甲，降低其防御。',2,0,'action_melee',0,0,0,'buff_def_down','','effect_def_down','attack_slash','','hit_heavy','full_1010',''),
(1011,'毒箭','淬毒之箭，使敌人中毒。',2,0,'action_arrow',0,0,0,'buff_poison','','effect_poison','attack_arrow','fly_arrow','hit_arrow','full_1011',''),
(1012,'天雷','引天雷轰击全体敌人。',5,0,'action_magic_scene',0,0,0,'','','','attack_magic','','hit_thunder','full_1012','scene_thunder'),
(13,'眩晕','无法行动。',0,0,'',0,13,0,'buff_faint','','effect_faint','','','','',''),
(17,'沉默','无法施放技能。',0,0,'',0,17,0,'buff_silence','','effect_silence','','','','',''),
(21,'攻击提升','攻击力提升。',0,0,'',0,21,0,'buff_atk_up','','effect_atk_up','','','','',''),
(22,'防御下降','防御力下降。',0,0,'',0,22,0,'buff_def_down','','effect_def_down','','','','',''),
(23,'中毒','每回合损失生命。',0,0,'',0,23,0,'buff_poison','','effect_poison','','','','','');

-- Sections: type 1 normal, 2 difficult, 3 event.
INSERT INTO section VALUES (1,1,'黄巾之乱',1),(2,1,'讨伐董卓',3),(3,2,'精英·黄巾之乱',5),(4,3,'活动·试炼之地',1);

-- Levels: wave ids levelId*10+1..3; difficult 1 normal, 2 difficult (opened by frontLevelId, the normal level cleared), 99 event.
INSERT INTO levelinfo VALUES
(1,'涿郡出征',1,2,1,11,12,13,0,0,'',20,200,'bg_1',0,1,0,0),
(2,'广宗之战',1,3,1,21,22,23,0,0,'',30,300,'bg_1',0,1,0,0),
(3,'黄巾本阵',1,3,2,31,32,33,0,0,'',40,400,'bg_2',176315,1,0,0),
(4,'汜水关',2,4,3,41,42,43,0,0,'',50,500,'bg_3',0,1,0,0),
(5,'虎牢关',2,4,4,51,52,53,0,0,'',60,600,'bg_3',0,1,0,0),
(6,'洛阳',2,5,5,61,62,63,0,0,'',70,700,'bg_4',180325,1,0,0),
(101,'精英·涿郡',3,6,5,1011,1012,1013,3,1,'05:00:00',80,800,'bg_1',0,2,0,3),
(102,'精英·广宗',3,6,6,1021,1022,1023,3,1,'05:00:00',90,900,'bg_1',0,2,0,4),
(103,'精英·黄巾本阵',3,6,7,1031,1032,1033,3,1,'05:00:00',100,1000,'bg_2',178430,2,0,5),
(201,'试炼之地',4,5,1,2011,2012,2013,5,1,'05:00:00',50,2000,'bg_5',174210,99,1,0);

-- Waves: the card in each of the 5 places (0 empty); friendN <> 0: an enemy helper that comes in through a plot.
INSERT INTO wave VALUES
(11,1,2001,4001,0,0,0,0,0,0,0,0),
(12,2,2001,6001,4001,0,0,0,0,0,0,0),
(13,2,8001,2001,4001,12001,28103,0,0,0,0,1),
(21,1,2001,2001,4001,0,0,0,0,0,0,0),
(22,2,6001,2001,4001,12001,0,0,0,0,0,0),
(23,3,8001,6001,26105,4001,12001,0,0,0,0,0),
(31,2,6001,8001,2001,4001,0,0,0,0,0,0),
(32,3,14001,6001,30108,12001,18001,0,0,0,0,0),
(33,2,8001,176315,6001,12001,18001,0,0,0,0,0),
(41,1,10001,14001,4001,12001,0,0,0,0,0,0),
(42,2,10001,66210,14001,12001,20001,0,0,0,0,0),
(43,3,22001,68212,10001,12001,18001,0,0,0,0,0),
(51,2,10001,22001,40110,12001,0,0,0,0,0,0),
(52,3,22001,70215,10001,12001,20001,0,0,0,0,0),
(53,2,72215,38112,22001,12001,18001,0,0,0,0,0),
(61,3,22001,56220,10001,12001,20001,0,0,0,0,0),
(62,2,60220,22001,70215,12001,18001,0,0,0,0,0),
(63,2,72215,180325,68212,16001,18001,0,0,0,0,0),
(1011,2,8001,30108,6001,12001,18001,0,0,0,0,0),
(1012,3,66210,68212,14001,12001,20001,0,0,0,0,0),
(1013,2,86320,176315,22001,12001,18001,0,0,0,0,0),
(1021,2,66210,70215,22001,12001,18001,0,0,0,0,0),
(1022,3,86320,72215,10001,16001,20001,0,0,0,0,0),
(1023,2,88325,86320,22001,12001,18001,0,0,0,0,0),
(1031,3,86320,88325,10001,12001,20001,0,0,0,0,0),
(1032,2,90325,88325,86320,16001,18001,0,0,0,0,0),
(1033,2,90325,178430,88325,12001,18001,0,0,0,0,0),
(2011,1,2001,4001,6001,0,0,0,0,0,0,0),
(2012,2,8001,14001,4001,12001,0,0,0,0,0,0),
(2013,2,14001,174210,8001,12001,18001,0,0,0,0,0);

-- Plots of level 1: eventType 0 a talk (cardId 0 = the player's first card; %n = the player's name), 1 a helper comes in
-- (camp 0 ours, else the enemy's); inFormation 0 before the walk, 1 before the fight, 2 after it; talkPosition 1-2 right, 3-4 left.
INSERT INTO scenario VALUES
(1,11,1,0,0,0,3,'黄巾作乱，百姓苦不堪言。%n愿起兵讨贼！',0,0),
(1,11,2,0,1,2001,1,'哪里来的小子，也敢挡我黄天大道！',0,0),
(1,12,3,1,0,126501,3,'',1,0),
(1,12,4,0,0,126501,3,'常山赵子龙在此，特来相助！',1,0),
(1,13,5,1,1,28103,1,'',1,0),
(1,13,6,0,1,28103,1,'周仓在此，休得猖狂！',1,0),
(1,13,7,0,0,0,3,'贼众已溃，乘胜追击！',2,0);

-- Player levels: exp is the total needed to reach the level; formation: the formation opened at this level; cardBat: card bag size.
INSERT INTO player VALUES
(1,0,10,30,30,1,30),(2,100,11,31,32,0,31),(3,300,11,32,34,0,32),(4,600,12,33,36,0,33),(5,1000,12,34,38,2,34),
(6,1500,13,35,40,0,35),(7,2100,13,36,42,0,36),(8,2800,14,37,44,0,37),(9,3600,14,38,46,0,38),(10,4500,15,39,48,3,39),
(11,5500,15,40,50,0,40),(12,6600,16,41,52,0,41),(13,7800,16,42,54,0,42),(14,9100,17,43,56,0,43),(15,10500,17,44,58,4,44),
(16,12000,18,45,60,0,45),(17,13600,18,46,62,0,46),(18,15300,19,47,64,0,47),(19,17100,19,48,66,0,48),(20,19000,20,49,68,5,49),
(21,21000,20,50,70,0,50),(22,23100,21,51,72,0,51),(23,25300,21,52,74,0,52),(24,27600,22,53,76,0,53),(25,30000,22,54,78,6,54),
(26,32500,23,55,80,0,55),(27,35100,23,56,82,0,56),(28,37800,24,57,84,0,57),(29,40600,24,58,86,0,58),(30,43500,25,59,88,0,59);
