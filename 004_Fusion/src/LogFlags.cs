// The names under which the files test the log flags, each pointing at Globals' one enum, eLOG_FLAGS.
global using LOG_FLAGS = Fusion.eLOG_FLAGS;
global using LogFlagsEnum = Fusion.eLOG_FLAGS;
global using eFLAGS = Fusion.eLOG_FLAGS;
global using eLOG = Fusion.eLOG_FLAGS;
global using eLogFlags = Fusion.eLOG_FLAGS;
global using eLogging = Fusion.eLOG_FLAGS;
global using CalLogFlag = Fusion.eLOG_FLAGS;
global using LogFlag = Fusion.eLOG_FLAGS;

namespace Fusion.LogFlags { }
