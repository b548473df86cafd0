-- QPAuth local database: run on each open, it makes the tables of a new database file.
CREATE TABLE IF NOT EXISTS IcCardInfo (card_code TEXT PRIMARY KEY);
CREATE TABLE IF NOT EXISTS CorpIcInfo (biz_type TEXT, trade_code TEXT, cop_ems_no TEXT, synonym_code TEXT, ems_no TEXT, auth_code TEXT, all_operator TEXT, grant_type TEXT, deal_flag TEXT);
CREATE TABLE IF NOT EXISTS OperIcInfo (biz_type TEXT, trade_code TEXT, cop_ems_no TEXT, ems_no TEXT, synonym_code TEXT, auth_code TEXT, card_code TEXT, deal_flag TEXT, all_operator TEXT);
CREATE TABLE IF NOT EXISTS OperDelIcInfo (biz_type TEXT, trade_code TEXT, cop_ems_no TEXT, ems_no TEXT, synonym_code TEXT, auth_code TEXT, card_code TEXT, deal_flag TEXT, all_operator TEXT);
