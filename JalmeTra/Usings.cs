global using static Mfc;
global using COleDateTime = ATL.COleDateTime;
