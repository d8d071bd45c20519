-- Every entity is one row: its type, its id and the XML that BaseEntityDeserializer writes.
CREATE SEQUENCE entity_id_seq;

CREATE TABLE entity (
    id bigint PRIMARY KEY,
    type text NOT NULL,
    data text NOT NULL
);

CREATE INDEX entity_type_id ON entity (type, id);

-- The values of Counter.NextValue, which no rollback gives back.
CREATE SEQUENCE counter_seq;
