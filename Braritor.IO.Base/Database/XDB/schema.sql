-- XDB schema: the tables that the XDB providers (Tag, IODriver, IOMap) select.
CREATE TABLE IF NOT EXISTS tbl_io_driver (
    unique_id CHAR(36) NOT NULL PRIMARY KEY,
    is_enable BOOL NOT NULL DEFAULT 1,
    name VARCHAR(128) NOT NULL DEFAULT '',
    driver_system TINYINT UNSIGNED NOT NULL DEFAULT 0,
    driver_type TINYINT UNSIGNED NOT NULL DEFAULT 0,
    service_name VARCHAR(128) NOT NULL DEFAULT '',
    topic_name VARCHAR(128) NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS tbl_tag (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    is_enable BOOL NOT NULL DEFAULT 1,
    refer_type TINYINT UNSIGNED NOT NULL DEFAULT 0,
    refer_code CHAR(36) NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000',
    _index INT NOT NULL DEFAULT 0,
    type SMALLINT NOT NULL DEFAULT 0,
    io_type TINYINT UNSIGNED NOT NULL DEFAULT 0,
    rw_type TINYINT UNSIGNED NOT NULL DEFAULT 0,
    echo_using BOOL NOT NULL DEFAULT 0,
    group_number INT NOT NULL DEFAULT 0,
    log_is_use BOOL NOT NULL DEFAULT 0,
    log_interval INT NOT NULL DEFAULT 0,
    log_minimum DOUBLE NOT NULL DEFAULT 0,
    init_is_use BOOL NOT NULL DEFAULT 0,
    init_use_last BOOL NOT NULL DEFAULT 0,
    init_value VARCHAR(256) NOT NULL DEFAULT '',
    alarm_is_use BOOL NOT NULL DEFAULT 0,
    alarm_priority SMALLINT NOT NULL DEFAULT 0,
    alarm_interval INT NOT NULL DEFAULT 0,
    name VARCHAR(128) NOT NULL DEFAULT '',
    description VARCHAR(256) NOT NULL DEFAULT '',
    group_name VARCHAR(128) NOT NULL DEFAULT '',
    extern_number TINYINT UNSIGNED NOT NULL DEFAULT 0,
    extern_index INT NOT NULL DEFAULT 0,
    extern_tag_name VARCHAR(128) NOT NULL DEFAULT '',
    io_code CHAR(36) NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000',
    is_use_polling BOOL NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS tbl_io_driver_map (
    address VARCHAR(128) NOT NULL DEFAULT '',
    tag_code CHAR(36) NOT NULL,
    io_code CHAR(36) NOT NULL
);

CREATE TABLE IF NOT EXISTS tbl_io_driver_map_tag (
    address VARCHAR(128) NOT NULL DEFAULT '',
    tag_code CHAR(36) NOT NULL,
    io_code CHAR(36) NOT NULL
);
