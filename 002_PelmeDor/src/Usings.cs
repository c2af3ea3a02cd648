global using static Mfc;
