-- Sample schema for the SQL Server stand-in: a small shop's sales tables and views.
CREATE TABLE [dbo].[tblSales_Customer] (
    [CustomerId] int IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(50) NOT NULL,
    [Email] nvarchar(100) NULL,
    [Photo] varbinary(max) NULL,
    [CreatedOn] datetime NOT NULL,
    [IsActive] bit NOT NULL,
    CONSTRAINT [PK_tblSales_Customer] PRIMARY KEY ([CustomerId])
);

CREATE TABLE [dbo].[tblSales_Order] (
    [OrderId] uniqueidentifier NOT NULL PRIMARY KEY,
    [CustomerId] int NOT NULL,
    [Code] nchar(10) NOT NULL,
    [Total] decimal(10, 2) NULL,
    [Note] nvarchar(max) NULL
);

CREATE VIEW [dbo].[vwSales_Customer] AS
SELECT CustomerId, Name, Email, IsActive FROM [dbo].[tblSales_Customer];

CREATE VIEW [dbo].[vwSales_Order] AS
SELECT o.OrderId, o.Code, o.Total AS OrderTotal FROM [dbo].[tblSales_Order] o;
