-- The tables that SeltaLixDB registers, for SQLite, and the rows the code looks up by name.
CREATE TABLE [tblDynamicDataTypes] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT, [Name] NVARCHAR(255) NOT NULL);
CREATE TABLE [tblPageTemplates] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT, [Name] NVARCHAR(255) NOT NULL, [Description] TEXT);
CREATE TABLE [tblPageTypes] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT, [Name] NVARCHAR(255) NOT NULL, [DefaultTemplateId] INT,
    [IconUrl] TEXT, [EditorType] NVARCHAR(255), [MainTabs] INT);
CREATE TABLE [tblPageTypeTabs] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT, [PageTypeId] INT NOT NULL, [Name] NVARCHAR(255) NOT NULL,
    [Position] INT NOT NULL, [ViewName] NVARCHAR(255));
CREATE TABLE [tblPageMetaDefaults] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT, [Name] NVARCHAR(255) NOT NULL, [DisplayName] NVARCHAR(255),
    [Value] TEXT, [Description] TEXT, [PageTypeId] INT, [DataTypeId] INT NOT NULL, [ListItems] TEXT, [Position] INT NOT NULL, [TabId] INT);
CREATE TABLE [tblPages] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT, [Title] NVARCHAR(255) NOT NULL, [Excerpt] TEXT, [Body] TEXT,
    [ParentId] INT, [UrlRewrite] NVARCHAR(255) NOT NULL, [AuthorId] INT NOT NULL, [PageTypeId] INT NOT NULL,
    [DateCreated] DATETIME NOT NULL, [PositionValue] INT NOT NULL, [FeaturedImage] TEXT, [IsDeleted] BIT NOT NULL,
    [DefaultLangPageId] INT, [LangId] INT, [PageTemplateId] INT);
CREATE TABLE [tblPageMeta] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT, [PageId] INT NOT NULL, [DisplayName] NVARCHAR(255),
    [Name] NVARCHAR(255) NOT NULL, [Value] TEXT, [DataTypeId] INT NOT NULL, [Description] TEXT, [PageMetaDefaultId] INT);
CREATE TABLE [tblPageComments] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT, [Name] NVARCHAR(255) NOT NULL, [Email] NVARCHAR(255),
    [Website] NVARCHAR(255), [Content] TEXT, [PostedAt] DATETIME NOT NULL, [PageId] INT NOT NULL, [IsApproved] BIT NOT NULL);
CREATE TABLE [tblAllowPageTypes] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT, [ParentId] INT NOT NULL, [ChildrenId] INT NOT NULL);
CREATE TABLE [tblPageTypeTemplates] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT, [PageTypeId] INT NOT NULL, [PageTemplateId] INT NOT NULL);
CREATE TABLE [tblPageChildrens] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT, [ParentId] INT, [ChildId] INT);
CREATE TABLE [tblUsers] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT, [Username] NVARCHAR(255) NOT NULL, [Password] NVARCHAR(260) NOT NULL,
    [SaltKey] INT NOT NULL, [Email] NVARCHAR(257) NOT NULL, [RoleId] INT NOT NULL, [FirstName] NVARCHAR(500), [LastName] NVARCHAR(500),
    [Address1] TEXT, [Address2] TEXT, [Address3] TEXT, [Address4] TEXT, [City] TEXT, [DateOfBirth] DATETIME,
    [Telephone] NVARCHAR(20), [MobilePhone] NVARCHAR(20), [RegisteredDate] DATETIME NOT NULL, [IsDeleted] BIT NOT NULL,
    [IsActived] BIT NOT NULL, [DateCreated] DATETIME NOT NULL, [LastLogin] DATETIME NOT NULL, [ActivationCode] NVARCHAR(600));

INSERT INTO [tblDynamicDataTypes] ([Name]) VALUES ('string');
INSERT INTO [tblPageTemplates] ([Name], [Description]) VALUES ('Cart', 'A shopping cart'), ('FOF', 'An item of a cart');
INSERT INTO [tblPageTypes] ([Name], [DefaultTemplateId]) VALUES ('Order', 1), ('OrderItem', 2);
INSERT INTO [tblPages] ([Title], [UrlRewrite], [AuthorId], [PageTypeId], [DateCreated], [PositionValue], [IsDeleted], [PageTemplateId])
    VALUES ('Orders', 'orders', 0, 1, '2000-01-01 00:00:00', 0, 0, 1);
