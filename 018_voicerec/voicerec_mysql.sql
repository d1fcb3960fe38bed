-- voicerec database for MySQL / MariaDB: tables and default settings.
-- Run once as an administrator (it can be run again): mariadb -uroot < voicerec_mysql.sql
CREATE DATABASE IF NOT EXISTS bzq DEFAULT CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'bzq'@'localhost' IDENTIFIED BY 'bzq';
CREATE USER IF NOT EXISTS 'bzq'@'127.0.0.1' IDENTIFIED BY 'bzq';
GRANT ALL PRIVILEGES ON bzq.* TO 'bzq'@'localhost';
GRANT ALL PRIVILEGES ON bzq.* TO 'bzq'@'127.0.0.1';
USE bzq;

-- program settings (setitem -> setvalue)
CREATE TABLE IF NOT EXISTS BZQ_Set (
  setitem varchar(100) NOT NULL PRIMARY KEY,
  setvalue varchar(500) NOT NULL DEFAULT ''
);
INSERT IGNORE INTO BZQ_Set (setitem, setvalue) VALUES
  ('报钟器对讲接收程序路径', ''),
  ('是否具备APP通知功能', 'N'),
  ('启用云功能', '否'),
  ('退出密码', ''),
  ('语音发音类型', 'A'),
  ('催钟服务器IP', '127.0.0.1'),
  ('报警次数', '3'),
  ('对讲方式', '留言'),
  ('报钟器类型', 'BZQ_11'),
  ('报警闪灯次数', '3'),
  ('催钟次数', '2'),
  ('催钟闪灯次数', '3'),
  ('是否提醒状态', 'N'),
  ('对讲机串口号', 'COM0'),
  ('是否需要语音校准', '否'),
  ('语音文件保存路径', 'bzq_voice'),
  ('语音文件保存天数', '7'),
  ('值守方式', '有人值守');

-- cloud account
CREATE TABLE IF NOT EXISTS n_sysset (
  cloudno varchar(50) NOT NULL DEFAULT '',
  cloudpass varchar(50) NOT NULL DEFAULT ''
);

-- room terminals: frontip/frontport = this PC's answer port, port = recognition port (0 = pick one)
CREATE TABLE IF NOT EXISTS bzq_devicedata (
  roomno varchar(50) NOT NULL PRIMARY KEY,
  roomname varchar(50) NOT NULL DEFAULT '',
  bzqno int NOT NULL DEFAULT 0,
  bzqip varchar(50) NOT NULL DEFAULT '',
  frontip varchar(50) NOT NULL DEFAULT '',
  frontport int NOT NULL DEFAULT 0,
  port int NOT NULL DEFAULT 0
);

-- listening ports of this run
CREATE TABLE IF NOT EXISTS BZQ_VoicePort (
  xh int NOT NULL DEFAULT 0,
  port int NOT NULL DEFAULT 0,
  state varchar(20) NOT NULL DEFAULT '',
  stype varchar(20) NOT NULL DEFAULT '',
  descc varchar(200) NOT NULL DEFAULT '',
  begintime datetime NULL,
  fromip varchar(50) NOT NULL DEFAULT '',
  fromroom varchar(50) NOT NULL DEFAULT ''
);
-- the program writes this table as BZQ_VoicePort and as bzq_voiceport
CREATE OR REPLACE VIEW bzq_voiceport AS SELECT * FROM BZQ_VoicePort;

-- commands queued for terminals
CREATE TABLE IF NOT EXISTS bzq_send (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  sbno int NOT NULL DEFAULT 0,
  roomno varchar(50) NOT NULL DEFAULT '',
  ip varchar(50) NOT NULL DEFAULT '',
  sendmessage varchar(2000) NOT NULL DEFAULT '',
  detailmessage longtext NULL,
  sendstate varchar(20) NOT NULL DEFAULT '未发',
  senddesc varchar(4000) NOT NULL DEFAULT '',
  dotime datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  sendtime datetime NULL,
  retrynum int NOT NULL DEFAULT 0
);

-- data blocks queued for terminals (reid = the bzq_send row)
CREATE TABLE IF NOT EXISTS bzq_send_data (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  roomno varchar(50) NOT NULL DEFAULT '',
  sbno int NOT NULL DEFAULT 0,
  ip varchar(50) NOT NULL DEFAULT '',
  senddata longtext NULL,
  datatype varchar(50) NOT NULL DEFAULT '',
  sendstate varchar(20) NOT NULL DEFAULT '未发',
  senddesc varchar(4000) NOT NULL DEFAULT '',
  dotime datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
  sendtime datetime NULL,
  reid int NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS BZQ_Log (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  roomno varchar(50) NOT NULL DEFAULT '',
  descc varchar(2000) NOT NULL DEFAULT '',
  dotime datetime NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- voice messages left from room to room
CREATE TABLE IF NOT EXISTS bzq_voicemessage (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  fromroom varchar(50) NOT NULL DEFAULT '',
  toroom varchar(50) NOT NULL DEFAULT '',
  calltime datetime NULL,
  descc varchar(200) NOT NULL DEFAULT '',
  state varchar(20) NOT NULL DEFAULT '',
  readstate varchar(20) NOT NULL DEFAULT '',
  wavfilename varchar(500) NOT NULL DEFAULT ''
);

-- time labels of frames sent to terminals
CREATE TABLE IF NOT EXISTS bzq_hurrytimelabel (
  ip varchar(50) NULL,
  kfname varchar(50) NULL,
  timelabel varchar(50) NULL
);

-- process watch (dogtime is refreshed while the program runs)
CREATE TABLE IF NOT EXISTS r_procewatch (
  pcname varchar(100) NOT NULL DEFAULT '',
  processbane varchar(100) NOT NULL DEFAULT '',
  filename varchar(500) NOT NULL DEFAULT '',
  candeadtime int NOT NULL DEFAULT 0,
  dogtime datetime NULL
);

CREATE TABLE IF NOT EXISTS robot_roomstate (
  roomstate text NULL,
  isnew varchar(1) NOT NULL DEFAULT 'N',
  tocloudtime datetime NULL
);

CREATE TABLE IF NOT EXISTS n_message_tell (
  ygh varchar(50) NOT NULL DEFAULT '',
  ms varchar(2000) NOT NULL DEFAULT '',
  xh int NOT NULL DEFAULT 0,
  title varchar(200) NOT NULL DEFAULT '',
  descc varchar(2000) NOT NULL DEFAULT '',
  istell varchar(1) NOT NULL DEFAULT 'N',
  telltime datetime NULL
);

-- air-conditioner infrared codes
CREATE TABLE IF NOT EXISTS air_control_lib (
  airtype varchar(50) NOT NULL DEFAULT '',
  workcode varchar(50) NOT NULL DEFAULT '',
  wind int NOT NULL DEFAULT 0,
  temperature decimal(5,1) NOT NULL DEFAULT 0,
  isopen varchar(1) NOT NULL DEFAULT 'N',
  setdata blob NULL
);
