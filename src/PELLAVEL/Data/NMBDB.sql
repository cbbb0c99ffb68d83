-- NMBDB: the users who may log in (frmLogin, GetAccess). Active = 1 lets a user log in.
CREATE TABLE UserLogin (
    UserName NVARCHAR(50) NOT NULL PRIMARY KEY,
    PassWord NVARCHAR(50) NOT NULL,
    Active INT NOT NULL
);
