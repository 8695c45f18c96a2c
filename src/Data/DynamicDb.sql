-- 动态数据库：本地设置与登录用户，按 ID 存放各行（见 LoginStatus、SettingView、CourseView 等）。
CREATE TABLE user (ID INTEGER PRIMARY KEY NOT NULL, Status TEXT);
