-- 服务器小侦探监控数据库（SQLite）。业务数据库使用同一结构。
-- 建库：sqlite3 <文件> < db/spy.sql
CREATE TABLE setting (name TEXT PRIMARY KEY, setting TEXT, mem TEXT);
CREATE TABLE svrlist (id INTEGER PRIMARY KEY, type TEXT, server TEXT, username TEXT, pwd TEXT, checkcpu INTEGER, cpuup REAL, cpucount REAL, checkmem INTEGER, memup REAL, servicename TEXT, ip TEXT, port INTEGER, url TEXT, dbname TEXT, sendmail INTEGER, sendsms INTEGER, conntype TEXT, timerhandle TEXT, timer TEXT);
CREATE TABLE mainmsg (ID INTEGER PRIMARY KEY, IO TEXT, server TEXT, mobile TEXT, msg TEXT, status INTEGER, addtime TEXT, sendtime TEXT, sender TEXT, errcount INTEGER, mem TEXT);
CREATE TABLE hismsg (ID INTEGER PRIMARY KEY, IO TEXT, server TEXT, mobile TEXT, msg TEXT, status INTEGER, addtime TEXT, sendtime TEXT, sender TEXT, errcount INTEGER, mem TEXT);
CREATE TABLE mailmsg (id INTEGER PRIMARY KEY, server TEXT, username TEXT, pwd TEXT, address TEXT, title TEXT, msg TEXT, status INTEGER, addtime TEXT, sendtime TEXT, sender TEXT, errcount INTEGER, mem TEXT);
CREATE TABLE perlog (server TEXT, logtime TEXT, cpuusage REAL, memusage REAL, memusageper REAL, cpu_peak REAL, mem_peak REAL);
CREATE TABLE sendtime (weekday INTEGER, dayhour INTEGER, item TEXT);
CREATE TABLE users (userno TEXT PRIMARY KEY, password TEXT);
