-- The accounts database, CalriLin
CREATE TABLE Account (AccId bigint PRIMARY KEY);

CREATE FUNCTION spCheckAccountId(AccId bigint) RETURNS SETOF Account LANGUAGE sql AS
$$ SELECT * FROM Account WHERE AccId = spCheckAccountId.AccId $$;
