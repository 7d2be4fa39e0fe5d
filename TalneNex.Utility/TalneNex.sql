create table News(news_id int primary key, news_content text, news_details text, pic_url text, link_url text, post_time datetime, set_time text, site_type text, catch_id int, url_check text, is_post int default 1);
create table History(history_id int primary key, history_content text, talnenex_type text, post_time datetime, post_status text, is_post int);
create table CatchList(catch_id int primary key, catch_webname text, catch_channelname text, catch_url text, is_catch bit);
create table ExpressSearch(kuaidi_id int primary key, status_id text, screen_name text, express_content text, is_catch bit, add_date datetime);
