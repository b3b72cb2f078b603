create table info (ID counter primary key, title text(255), url text(255), intime datetime);
