-- Tables that the delivery transfer-out calls read and write, in a shop's database.
CREATE TABLE ShopData (ShopID INT NOT NULL PRIMARY KEY, ShopName VARCHAR(100) NULL);

CREATE TABLE InventoryView (ViewFromProductLevelID INT NOT NULL, InventoryID INT NOT NULL, InventoryName VARCHAR(100) NULL,
	IPAddress VARCHAR(50) NULL, DatabaseName VARCHAR(50) NULL, PRIMARY KEY (ViewFromProductLevelID, InventoryID));

CREATE TABLE Delivery_TransferOutTransactionFront (TransactionID INT NOT NULL, ComputerID INT NOT NULL, ShopID INT NOT NULL, ToShopID INT NOT NULL,
	TransferOutName VARCHAR(100) NULL, TransferOutTelephone VARCHAR(50) NULL, TransferOutMobile VARCHAR(50) NULL, TransferOutNote VARCHAR(255) NULL,
	IPAddress VARCHAR(50) NULL, DatabaseName VARCHAR(50) NULL, SendToStatus INT NOT NULL DEFAULT 0, SendTime DATETIME NULL,
	PRIMARY KEY (TransactionID, ComputerID));
CREATE TABLE Delivery_TransferOutTransaction LIKE Delivery_TransferOutTransactionFront;

CREATE TABLE OrderTransaction (TransactionID INT NOT NULL, ComputerID INT NOT NULL, ShopID INT NOT NULL, SaleDate DATETIME NULL,
	TransactionNote VARCHAR(255) NULL, PRIMARY KEY (TransactionID, ComputerID));
CREATE TABLE OrderDetail (OrderDetailID INT NOT NULL, TransactionID INT NOT NULL, ComputerID INT NOT NULL, ProductID INT NOT NULL,
	Amount DECIMAL(18,4) NOT NULL, Comment VARCHAR(255) NULL, PRIMARY KEY (OrderDetailID, TransactionID, ComputerID));
CREATE TABLE OrderDiscountDetail (DiscountDetailID INT NOT NULL, TransactionID INT NOT NULL, ComputerID INT NOT NULL, OrderDetailID INT NULL,
	DiscountAmount DECIMAL(18,4) NOT NULL, PRIMARY KEY (DiscountDetailID, TransactionID, ComputerID));
CREATE TABLE PayByVoucher (VoucherID INT NOT NULL, TransactionID INT NOT NULL, ComputerID INT NOT NULL, VoucherNo VARCHAR(50) NULL,
	Amount DECIMAL(18,4) NOT NULL, PRIMARY KEY (VoucherID, TransactionID, ComputerID));
CREATE TABLE OrderTransactionDeliveryDetail (TransactionID INT NOT NULL, ComputerID INT NOT NULL, CustomerName VARCHAR(100) NULL,
	DeliveryAddress VARCHAR(255) NULL, DeliveryTime DATETIME NULL, PRIMARY KEY (TransactionID, ComputerID));
