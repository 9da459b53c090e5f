/*
 * Stand-in for the engine SDK's report schema types (talnenia.SDK.Data.ToolReportSchema.v10); the
 * tree only names them as the payload type of a tool job.
 */
namespace talnenia.SDK.Data.ToolReportSchema.v10.Acr { public class ACRReport { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.Draw { public class DrawReport { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.Ibu { public class IBUReport { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.Ufa { public class UfaReport { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.MRT { public class MRTReport { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.CMD { public class CommandReport { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.ACRG { public class ACRGReport { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.Asset { public class AssetReport { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.Pnd { public class PNDReport { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.Bsm { public class BSMReport { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.Jil { public class JILReport { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.Acre { public class ACREReport { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.CKDsk { public class CkDskReport { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.Sas { public class SASReport { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.Mup { public class MUPReport { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.Sync095 { public class Sync095Report { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.CkFit { public class CkFitReport { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.CkReg { public class CkRegReport { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.Jtrn { public class JtrnReport { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.Migrate { public class MigrCafesReport { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.Dtu { public class DTUReport { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.PCScan { public class PCScanReport { } }
namespace talnenia.SDK.Data.ToolReportSchema.v10.Fbm { public class FbmReport { } }
