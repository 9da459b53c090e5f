#pragma checksum "..\..\..\Wizards\NetBoosterRestoreControl.xaml" "{406ea660-64cf-4c82-b6f0-42d48172a799}" "9FFD72B842D566CD4839A60B4E740E043FB7B7F0"
#pragma warning disable 1591

namespace SM.Tools.Wizards {
    using talnenia.Infrastructure;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Shell;
    
    
    /// <summary>
    /// NetBoosterRestoreControl
    /// </summary>
    [talnenia.Infrastructure.ViewExportAttribute(RegionName="WorkspaceRegion")]
    [System.ComponentModel.Composition.PartCreationPolicyAttribute(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    [System.ComponentModel.Composition.ExportAttribute("NetBoosterRestoreView")]
    public class NetBoosterRestoreControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {

        #pragma warning disable 1591
    
        #line 116 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid ResultsStateRestoreWindows;
        
        #line default
        #line hidden
        
        #line 124 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid Header3;
        
        #line default
        #line hidden
        
        #line 141 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid Results1;
        
        #line default
        #line hidden
        
        #line 142 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid ResultsPanel1;
        
        #line default
        #line hidden
        
        #line 147 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock ToolTitle1;
        
        #line default
        #line hidden
        
        #line 165 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock ToolDescription1;
        
        #line default
        #line hidden
        
        #line 180 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Button RestoreOriginalSettings1;
        
        #line default
        #line hidden
        
        #line 186 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Button SetWindowsDefault1;
        
        #line default
        #line hidden
        
        #line 195 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock18_Copy4;
        
        #line default
        #line hidden
        
        #line 212 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid ResultsFooter1;
        
        #line default
        #line hidden
        
        #line 216 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border MTU3;
        
        #line default
        #line hidden
        
        #line 221 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy41;
        
        #line default
        #line hidden
        
        #line 236 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Viewbox GreenCheckImage_Copy1;
        
        #line default
        #line hidden
        
        #line 245 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock1;
        
        #line default
        #line hidden
        
        #line 320 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border ReceiveSideScaling3;
        
        #line default
        #line hidden
        
        #line 325 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy43;
        
        #line default
        #line hidden
        
        #line 340 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock2_Copy3;
        
        #line default
        #line hidden
        
        #line 345 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border ChimneyOffload3;
        
        #line default
        #line hidden
        
        #line 350 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy44;
        
        #line default
        #line hidden
        
        #line 365 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock2_Copy4;
        
        #line default
        #line hidden
        
        #line 370 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border NetDMA3;
        
        #line default
        #line hidden
        
        #line 375 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy46;
        
        #line default
        #line hidden
        
        #line 390 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock2_Copy5;
        
        #line default
        #line hidden
        
        #line 395 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border DirectCacheAccess3;
        
        #line default
        #line hidden
        
        #line 400 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy47;
        
        #line default
        #line hidden
        
        #line 406 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border ReceiveWindowAutoTuning3;
        
        #line default
        #line hidden
        
        #line 411 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy48;
        
        #line default
        #line hidden
        
        #line 417 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border AddOnCongestionControl3;
        
        #line default
        #line hidden
        
        #line 422 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy49;
        
        #line default
        #line hidden
        
        #line 428 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border ECNCapability3;
        
        #line default
        #line hidden
        
        #line 433 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy50;
        
        #line default
        #line hidden
        
        #line 439 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border RFC1323Timestamps3;
        
        #line default
        #line hidden
        
        #line 444 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy51;
        
        #line default
        #line hidden
        
        #line 450 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border MaxSYNRetransmissions3;
        
        #line default
        #line hidden
        
        #line 455 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy52;
        
        #line default
        #line hidden
        
        #line 461 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border InitialRTO3;
        
        #line default
        #line hidden
        
        #line 466 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy53;
        
        #line default
        #line hidden
        
        #line 472 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border NonSackRttResiliency3;
        
        #line default
        #line hidden
        
        #line 477 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy54;
        
        #line default
        #line hidden
        
        #line 483 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border NaglesAlgorithm3;
        
        #line default
        #line hidden
        
        #line 488 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy55;
        
        #line default
        #line hidden
        
        #line 494 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border DNS3;
        
        #line default
        #line hidden
        
        #line 499 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy56;
        
        #line default
        #line hidden
        
        #line 504 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid ResultsStateRestore;
        
        #line default
        #line hidden
        
        #line 512 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid Header;
        
        #line default
        #line hidden
        
        #line 529 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid Results;
        
        #line default
        #line hidden
        
        #line 530 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid ResultsPanel;
        
        #line default
        #line hidden
        
        #line 535 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock ToolTitle5;
        
        #line default
        #line hidden
        
        #line 553 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock ToolDescription5;
        
        #line default
        #line hidden
        
        #line 571 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Button RestoreOriginalSettings;
        
        #line default
        #line hidden
        
        #line 577 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Button SetWindowsDefault;
        
        #line default
        #line hidden
        
        #line 586 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock18_Copy2;
        
        #line default
        #line hidden
        
        #line 603 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid ResultsFooter1_Copy;
        
        #line default
        #line hidden
        
        #line 607 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border MTU1;
        
        #line default
        #line hidden
        
        #line 612 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy1;
        
        #line default
        #line hidden
        
        #line 627 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock2;
        
        #line default
        #line hidden
        
        #line 632 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border ReceiveSideScaling1;
        
        #line default
        #line hidden
        
        #line 637 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy2;
        
        #line default
        #line hidden
        
        #line 652 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock2_Copy1;
        
        #line default
        #line hidden
        
        #line 657 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border ChimneyOffload1;
        
        #line default
        #line hidden
        
        #line 662 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy4;
        
        #line default
        #line hidden
        
        #line 677 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock2_Copy2;
        
        #line default
        #line hidden
        
        #line 682 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border NetDMA1;
        
        #line default
        #line hidden
        
        #line 687 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy5;
        
        #line default
        #line hidden
        
        #line 702 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock2_Copy6;
        
        #line default
        #line hidden
        
        #line 707 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border DirectCacheAccess1;
        
        #line default
        #line hidden
        
        #line 712 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy6;
        
        #line default
        #line hidden
        
        #line 718 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border ReceiveWindowAutoTuning1;
        
        #line default
        #line hidden
        
        #line 723 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy9;
        
        #line default
        #line hidden
        
        #line 729 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border AddOnCongestionControl1;
        
        #line default
        #line hidden
        
        #line 734 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy10;
        
        #line default
        #line hidden
        
        #line 740 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border ECNCapability1;
        
        #line default
        #line hidden
        
        #line 745 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy11;
        
        #line default
        #line hidden
        
        #line 751 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border RFC1323Timestamps1;
        
        #line default
        #line hidden
        
        #line 756 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy12;
        
        #line default
        #line hidden
        
        #line 762 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border MaxSYNRetransmissions1;
        
        #line default
        #line hidden
        
        #line 767 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy14;
        
        #line default
        #line hidden
        
        #line 773 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border InitialRTO1;
        
        #line default
        #line hidden
        
        #line 778 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy15;
        
        #line default
        #line hidden
        
        #line 784 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border NonSackRttResiliency1;
        
        #line default
        #line hidden
        
        #line 789 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy17;
        
        #line default
        #line hidden
        
        #line 795 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border NaglesAlgorithm1;
        
        #line default
        #line hidden
        
        #line 800 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy18;
        
        #line default
        #line hidden
        
        #line 806 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border DNS1;
        
        #line default
        #line hidden
        
        #line 811 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy20;
        
        #line default
        #line hidden
        
        #line 816 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid RestoringWindowsState;
        
        #line default
        #line hidden
        
        #line 824 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid Header1;
        
        #line default
        #line hidden
        
        #line 848 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid InProgress1;
        
        #line default
        #line hidden
        
        #line 849 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid ProgressPanel1;
        
        #line default
        #line hidden
        
        #line 853 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock AnalyzingNow1;
        
        #line default
        #line hidden
        
        #line 867 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Button Cancelbutton1;
        
        #line default
        #line hidden
        
        #line 876 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border ProgressGearAnimation1;
        
        #line default
        #line hidden
        
        #line 880 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid TopProgressbar1;
        
        #line default
        #line hidden
        
        #line 887 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.ProgressBar TotalProgress1;
        
        #line default
        #line hidden
        
        #line 888 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock ProgressText1;
        
        #line default
        #line hidden
        
        #line 905 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock18_Copy3;
        
        #line default
        #line hidden
        
        #line 922 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid OptimizingState1;
        
        #line default
        #line hidden
        
        #line 926 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border MTU2;
        
        #line default
        #line hidden
        
        #line 931 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy21;
        
        #line default
        #line hidden
        
        #line 949 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border ReceiveSideScaling2;
        
        #line default
        #line hidden
        
        #line 954 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy23;
        
        #line default
        #line hidden
        
        #line 960 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border ChimneyOffload2;
        
        #line default
        #line hidden
        
        #line 965 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy24;
        
        #line default
        #line hidden
        
        #line 971 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border NetDMA2;
        
        #line default
        #line hidden
        
        #line 976 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy26;
        
        #line default
        #line hidden
        
        #line 982 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border DirectCacheAccess2;
        
        #line default
        #line hidden
        
        #line 987 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy27;
        
        #line default
        #line hidden
        
        #line 993 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border ReceiveWindowAutoTuning2;
        
        #line default
        #line hidden
        
        #line 998 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy29;
        
        #line default
        #line hidden
        
        #line 1004 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border AddOnCongestionControl2;
        
        #line default
        #line hidden
        
        #line 1009 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy30;
        
        #line default
        #line hidden
        
        #line 1015 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border ECNCapability2;
        
        #line default
        #line hidden
        
        #line 1020 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy32;
        
        #line default
        #line hidden
        
        #line 1026 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border RFC1323Timestamps2;
        
        #line default
        #line hidden
        
        #line 1031 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy33;
        
        #line default
        #line hidden
        
        #line 1037 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border MaxSYNRetransmissions2;
        
        #line default
        #line hidden
        
        #line 1042 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy34;
        
        #line default
        #line hidden
        
        #line 1048 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border InitialRTO2;
        
        #line default
        #line hidden
        
        #line 1053 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy36;
        
        #line default
        #line hidden
        
        #line 1059 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border NonSackRttResiliency2;
        
        #line default
        #line hidden
        
        #line 1064 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy37;
        
        #line default
        #line hidden
        
        #line 1070 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border NaglesAlgorithm2;
        
        #line default
        #line hidden
        
        #line 1075 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy38;
        
        #line default
        #line hidden
        
        #line 1081 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border DNS2;
        
        #line default
        #line hidden
        
        #line 1086 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy40;
        
        #line default
        #line hidden
        
        #line 1091 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid RestoringState;
        
        #line default
        #line hidden
        
        #line 1099 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid Header2;
        
        #line default
        #line hidden
        
        #line 1123 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid InProgress2;
        
        #line default
        #line hidden
        
        #line 1124 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid ProgressPanel2;
        
        #line default
        #line hidden
        
        #line 1128 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock AnalyzingNow2;
        
        #line default
        #line hidden
        
        #line 1142 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Button Cancelbutton2;
        
        #line default
        #line hidden
        
        #line 1151 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border ProgressGearAnimation2;
        
        #line default
        #line hidden
        
        #line 1155 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid TopProgressbar2;
        
        #line default
        #line hidden
        
        #line 1162 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.ProgressBar TotalProgress2;
        
        #line default
        #line hidden
        
        #line 1163 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock ProgressText2;
        
        #line default
        #line hidden
        
        #line 1180 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock18_Copy1;
        
        #line default
        #line hidden
        
        #line 1197 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid OptimizingState3;
        
        #line default
        #line hidden
        
        #line 1200 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border MTU;
        
        #line default
        #line hidden
        
        #line 1205 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy3;
        
        #line default
        #line hidden
        
        #line 1223 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border ReceiveSideScaling;
        
        #line default
        #line hidden
        
        #line 1228 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy7;
        
        #line default
        #line hidden
        
        #line 1234 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border ChimneyOffload;
        
        #line default
        #line hidden
        
        #line 1239 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy8;
        
        #line default
        #line hidden
        
        #line 1245 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border NetDMA;
        
        #line default
        #line hidden
        
        #line 1250 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy13;
        
        #line default
        #line hidden
        
        #line 1256 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border DirectCacheAccess;
        
        #line default
        #line hidden
        
        #line 1261 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy16;
        
        #line default
        #line hidden
        
        #line 1267 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border ReceiveWindowAutoTuning;
        
        #line default
        #line hidden
        
        #line 1272 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy19;
        
        #line default
        #line hidden
        
        #line 1278 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border AddOnCongestionControl;
        
        #line default
        #line hidden
        
        #line 1283 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy22;
        
        #line default
        #line hidden
        
        #line 1289 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border ECNCapability;
        
        #line default
        #line hidden
        
        #line 1294 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy25;
        
        #line default
        #line hidden
        
        #line 1300 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border RFC1323Timestamps;
        
        #line default
        #line hidden
        
        #line 1305 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy28;
        
        #line default
        #line hidden
        
        #line 1311 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border MaxSYNRetransmissions;
        
        #line default
        #line hidden
        
        #line 1316 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy31;
        
        #line default
        #line hidden
        
        #line 1322 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border InitialRTO;
        
        #line default
        #line hidden
        
        #line 1327 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy35;
        
        #line default
        #line hidden
        
        #line 1333 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border NonSackRttResiliency;
        
        #line default
        #line hidden
        
        #line 1338 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy39;
        
        #line default
        #line hidden
        
        #line 1344 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border NaglesAlgorithm;
        
        #line default
        #line hidden
        
        #line 1349 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy42;
        
        #line default
        #line hidden
        
        #line 1355 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border DNS;
        
        #line default
        #line hidden
        
        #line 1360 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock_Copy45;
        
        #line default
        #line hidden
        
        #line 1365 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid InitialState;
        
        #line default
        #line hidden
        
        #line 1372 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid Header4;
        
        #line default
        #line hidden
        
        #line 1391 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid PreAnalysis;
        
        #line default
        #line hidden
        
        #line 1398 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid PreAnalyzePanel;
        
        #line default
        #line hidden
        
        #line 1402 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock ToolTitle4;
        
        #line default
        #line hidden
        
        #line 1420 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock ToolDescription4;
        
        #line default
        #line hidden
        
        #line 1638 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Button Restorebutton;
        
        #line default
        #line hidden
        
        #line 1647 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock textBlock18_Copy;
        
        #line default
        #line hidden
        
        #line 1664 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid InitialState5;
        
        #line default
        #line hidden
        
        #line 1673 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.RadioButton RestoreOriginalradioButton9;
        
        #line default
        #line hidden
        
        #line 1681 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.RadioButton RestoreWindowsradioButton5;
        
        #line default
        #line hidden
        
        #line 1695 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Button Backbutton;
        
        #line default
        #line hidden
        
        #line 1709 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Button button1;
        
        #line default
        #line hidden
        
        #line 1722 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Button Nextbutton;
        
        #line default
        #line hidden
        
        #line 1735 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Grid ConfirmOptimizationOverlay;
        
        #line default
        #line hidden
        
        #line 1741 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border Transparentback;
        
        #line default
        #line hidden
        
        #line 1748 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Border BorderContent;
        
        #line default
        #line hidden
        
        #line 1757 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock ConfirmOptimizeHeaderText;
        
        #line default
        #line hidden
        
        #line 1762 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Button OptimizationOKbutton;
        
        #line default
        #line hidden
        
        #line 1770 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.Button OptimizationCancelbutton;
        
        #line default
        #line hidden
        
        #line 1779 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
        internal System.Windows.Controls.TextBlock ConfirmMessage;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        public NetBoosterRestoreControl()
        {
            RuntimeInitializer.Initialize();
            InitializeComponent();
        }

        [System.ComponentModel.Composition.ImportAttribute()]
        private SM.Tools.Wizards.ViewModels.NetBoosterRestoreViewModel ViewModel
        {
            get
            {
                return this.DataContext as SM.Tools.Wizards.ViewModels.NetBoosterRestoreViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        #pragma warning restore 1591

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri(StringTable.Get(2912), System.UriKind.Relative);
            
            #line 1 "..\..\..\Wizards\NetBoosterRestoreControl.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.ResultsStateRestoreWindows = ((System.Windows.Controls.Grid)(target));
            return;
            case 2:
            this.Header3 = ((System.Windows.Controls.Grid)(target));
            return;
            case 3:
            this.Results1 = ((System.Windows.Controls.Grid)(target));
            return;
            case 4:
            this.ResultsPanel1 = ((System.Windows.Controls.Grid)(target));
            return;
            case 5:
            this.ToolTitle1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 6:
            this.ToolDescription1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 7:
            this.RestoreOriginalSettings1 = ((System.Windows.Controls.Button)(target));
            return;
            case 8:
            this.SetWindowsDefault1 = ((System.Windows.Controls.Button)(target));
            return;
            case 9:
            this.textBlock18_Copy4 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 10:
            this.ResultsFooter1 = ((System.Windows.Controls.Grid)(target));
            return;
            case 11:
            this.MTU3 = ((System.Windows.Controls.Border)(target));
            return;
            case 12:
            this.textBlock_Copy41 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 13:
            this.GreenCheckImage_Copy1 = ((System.Windows.Controls.Viewbox)(target));
            return;
            case 14:
            this.textBlock1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 15:
            this.ReceiveSideScaling3 = ((System.Windows.Controls.Border)(target));
            return;
            case 16:
            this.textBlock_Copy43 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 17:
            this.textBlock2_Copy3 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 18:
            this.ChimneyOffload3 = ((System.Windows.Controls.Border)(target));
            return;
            case 19:
            this.textBlock_Copy44 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 20:
            this.textBlock2_Copy4 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 21:
            this.NetDMA3 = ((System.Windows.Controls.Border)(target));
            return;
            case 22:
            this.textBlock_Copy46 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 23:
            this.textBlock2_Copy5 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 24:
            this.DirectCacheAccess3 = ((System.Windows.Controls.Border)(target));
            return;
            case 25:
            this.textBlock_Copy47 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 26:
            this.ReceiveWindowAutoTuning3 = ((System.Windows.Controls.Border)(target));
            return;
            case 27:
            this.textBlock_Copy48 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 28:
            this.AddOnCongestionControl3 = ((System.Windows.Controls.Border)(target));
            return;
            case 29:
            this.textBlock_Copy49 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 30:
            this.ECNCapability3 = ((System.Windows.Controls.Border)(target));
            return;
            case 31:
            this.textBlock_Copy50 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 32:
            this.RFC1323Timestamps3 = ((System.Windows.Controls.Border)(target));
            return;
            case 33:
            this.textBlock_Copy51 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 34:
            this.MaxSYNRetransmissions3 = ((System.Windows.Controls.Border)(target));
            return;
            case 35:
            this.textBlock_Copy52 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 36:
            this.InitialRTO3 = ((System.Windows.Controls.Border)(target));
            return;
            case 37:
            this.textBlock_Copy53 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 38:
            this.NonSackRttResiliency3 = ((System.Windows.Controls.Border)(target));
            return;
            case 39:
            this.textBlock_Copy54 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 40:
            this.NaglesAlgorithm3 = ((System.Windows.Controls.Border)(target));
            return;
            case 41:
            this.textBlock_Copy55 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 42:
            this.DNS3 = ((System.Windows.Controls.Border)(target));
            return;
            case 43:
            this.textBlock_Copy56 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 44:
            this.ResultsStateRestore = ((System.Windows.Controls.Grid)(target));
            return;
            case 45:
            this.Header = ((System.Windows.Controls.Grid)(target));
            return;
            case 46:
            this.Results = ((System.Windows.Controls.Grid)(target));
            return;
            case 47:
            this.ResultsPanel = ((System.Windows.Controls.Grid)(target));
            return;
            case 48:
            this.ToolTitle5 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 49:
            this.ToolDescription5 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 50:
            this.RestoreOriginalSettings = ((System.Windows.Controls.Button)(target));
            return;
            case 51:
            this.SetWindowsDefault = ((System.Windows.Controls.Button)(target));
            return;
            case 52:
            this.textBlock18_Copy2 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 53:
            this.ResultsFooter1_Copy = ((System.Windows.Controls.Grid)(target));
            return;
            case 54:
            this.MTU1 = ((System.Windows.Controls.Border)(target));
            return;
            case 55:
            this.textBlock_Copy1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 56:
            this.textBlock2 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 57:
            this.ReceiveSideScaling1 = ((System.Windows.Controls.Border)(target));
            return;
            case 58:
            this.textBlock_Copy2 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 59:
            this.textBlock2_Copy1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 60:
            this.ChimneyOffload1 = ((System.Windows.Controls.Border)(target));
            return;
            case 61:
            this.textBlock_Copy4 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 62:
            this.textBlock2_Copy2 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 63:
            this.NetDMA1 = ((System.Windows.Controls.Border)(target));
            return;
            case 64:
            this.textBlock_Copy5 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 65:
            this.textBlock2_Copy6 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 66:
            this.DirectCacheAccess1 = ((System.Windows.Controls.Border)(target));
            return;
            case 67:
            this.textBlock_Copy6 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 68:
            this.ReceiveWindowAutoTuning1 = ((System.Windows.Controls.Border)(target));
            return;
            case 69:
            this.textBlock_Copy9 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 70:
            this.AddOnCongestionControl1 = ((System.Windows.Controls.Border)(target));
            return;
            case 71:
            this.textBlock_Copy10 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 72:
            this.ECNCapability1 = ((System.Windows.Controls.Border)(target));
            return;
            case 73:
            this.textBlock_Copy11 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 74:
            this.RFC1323Timestamps1 = ((System.Windows.Controls.Border)(target));
            return;
            case 75:
            this.textBlock_Copy12 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 76:
            this.MaxSYNRetransmissions1 = ((System.Windows.Controls.Border)(target));
            return;
            case 77:
            this.textBlock_Copy14 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 78:
            this.InitialRTO1 = ((System.Windows.Controls.Border)(target));
            return;
            case 79:
            this.textBlock_Copy15 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 80:
            this.NonSackRttResiliency1 = ((System.Windows.Controls.Border)(target));
            return;
            case 81:
            this.textBlock_Copy17 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 82:
            this.NaglesAlgorithm1 = ((System.Windows.Controls.Border)(target));
            return;
            case 83:
            this.textBlock_Copy18 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 84:
            this.DNS1 = ((System.Windows.Controls.Border)(target));
            return;
            case 85:
            this.textBlock_Copy20 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 86:
            this.RestoringWindowsState = ((System.Windows.Controls.Grid)(target));
            return;
            case 87:
            this.Header1 = ((System.Windows.Controls.Grid)(target));
            return;
            case 88:
            this.InProgress1 = ((System.Windows.Controls.Grid)(target));
            return;
            case 89:
            this.ProgressPanel1 = ((System.Windows.Controls.Grid)(target));
            return;
            case 90:
            this.AnalyzingNow1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 91:
            this.Cancelbutton1 = ((System.Windows.Controls.Button)(target));
            return;
            case 92:
            this.ProgressGearAnimation1 = ((System.Windows.Controls.Border)(target));
            return;
            case 93:
            this.TopProgressbar1 = ((System.Windows.Controls.Grid)(target));
            return;
            case 94:
            this.TotalProgress1 = ((System.Windows.Controls.ProgressBar)(target));
            return;
            case 95:
            this.ProgressText1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 96:
            this.textBlock18_Copy3 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 97:
            this.OptimizingState1 = ((System.Windows.Controls.Grid)(target));
            return;
            case 98:
            this.MTU2 = ((System.Windows.Controls.Border)(target));
            return;
            case 99:
            this.textBlock_Copy21 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 100:
            this.ReceiveSideScaling2 = ((System.Windows.Controls.Border)(target));
            return;
            case 101:
            this.textBlock_Copy23 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 102:
            this.ChimneyOffload2 = ((System.Windows.Controls.Border)(target));
            return;
            case 103:
            this.textBlock_Copy24 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 104:
            this.NetDMA2 = ((System.Windows.Controls.Border)(target));
            return;
            case 105:
            this.textBlock_Copy26 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 106:
            this.DirectCacheAccess2 = ((System.Windows.Controls.Border)(target));
            return;
            case 107:
            this.textBlock_Copy27 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 108:
            this.ReceiveWindowAutoTuning2 = ((System.Windows.Controls.Border)(target));
            return;
            case 109:
            this.textBlock_Copy29 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 110:
            this.AddOnCongestionControl2 = ((System.Windows.Controls.Border)(target));
            return;
            case 111:
            this.textBlock_Copy30 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 112:
            this.ECNCapability2 = ((System.Windows.Controls.Border)(target));
            return;
            case 113:
            this.textBlock_Copy32 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 114:
            this.RFC1323Timestamps2 = ((System.Windows.Controls.Border)(target));
            return;
            case 115:
            this.textBlock_Copy33 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 116:
            this.MaxSYNRetransmissions2 = ((System.Windows.Controls.Border)(target));
            return;
            case 117:
            this.textBlock_Copy34 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 118:
            this.InitialRTO2 = ((System.Windows.Controls.Border)(target));
            return;
            case 119:
            this.textBlock_Copy36 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 120:
            this.NonSackRttResiliency2 = ((System.Windows.Controls.Border)(target));
            return;
            case 121:
            this.textBlock_Copy37 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 122:
            this.NaglesAlgorithm2 = ((System.Windows.Controls.Border)(target));
            return;
            case 123:
            this.textBlock_Copy38 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 124:
            this.DNS2 = ((System.Windows.Controls.Border)(target));
            return;
            case 125:
            this.textBlock_Copy40 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 126:
            this.RestoringState = ((System.Windows.Controls.Grid)(target));
            return;
            case 127:
            this.Header2 = ((System.Windows.Controls.Grid)(target));
            return;
            case 128:
            this.InProgress2 = ((System.Windows.Controls.Grid)(target));
            return;
            case 129:
            this.ProgressPanel2 = ((System.Windows.Controls.Grid)(target));
            return;
            case 130:
            this.AnalyzingNow2 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 131:
            this.Cancelbutton2 = ((System.Windows.Controls.Button)(target));
            return;
            case 132:
            this.ProgressGearAnimation2 = ((System.Windows.Controls.Border)(target));
            return;
            case 133:
            this.TopProgressbar2 = ((System.Windows.Controls.Grid)(target));
            return;
            case 134:
            this.TotalProgress2 = ((System.Windows.Controls.ProgressBar)(target));
            return;
            case 135:
            this.ProgressText2 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 136:
            this.textBlock18_Copy1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 137:
            this.OptimizingState3 = ((System.Windows.Controls.Grid)(target));
            return;
            case 138:
            this.MTU = ((System.Windows.Controls.Border)(target));
            return;
            case 139:
            this.textBlock_Copy3 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 140:
            this.ReceiveSideScaling = ((System.Windows.Controls.Border)(target));
            return;
            case 141:
            this.textBlock_Copy7 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 142:
            this.ChimneyOffload = ((System.Windows.Controls.Border)(target));
            return;
            case 143:
            this.textBlock_Copy8 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 144:
            this.NetDMA = ((System.Windows.Controls.Border)(target));
            return;
            case 145:
            this.textBlock_Copy13 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 146:
            this.DirectCacheAccess = ((System.Windows.Controls.Border)(target));
            return;
            case 147:
            this.textBlock_Copy16 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 148:
            this.ReceiveWindowAutoTuning = ((System.Windows.Controls.Border)(target));
            return;
            case 149:
            this.textBlock_Copy19 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 150:
            this.AddOnCongestionControl = ((System.Windows.Controls.Border)(target));
            return;
            case 151:
            this.textBlock_Copy22 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 152:
            this.ECNCapability = ((System.Windows.Controls.Border)(target));
            return;
            case 153:
            this.textBlock_Copy25 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 154:
            this.RFC1323Timestamps = ((System.Windows.Controls.Border)(target));
            return;
            case 155:
            this.textBlock_Copy28 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 156:
            this.MaxSYNRetransmissions = ((System.Windows.Controls.Border)(target));
            return;
            case 157:
            this.textBlock_Copy31 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 158:
            this.InitialRTO = ((System.Windows.Controls.Border)(target));
            return;
            case 159:
            this.textBlock_Copy35 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 160:
            this.NonSackRttResiliency = ((System.Windows.Controls.Border)(target));
            return;
            case 161:
            this.textBlock_Copy39 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 162:
            this.NaglesAlgorithm = ((System.Windows.Controls.Border)(target));
            return;
            case 163:
            this.textBlock_Copy42 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 164:
            this.DNS = ((System.Windows.Controls.Border)(target));
            return;
            case 165:
            this.textBlock_Copy45 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 166:
            this.InitialState = ((System.Windows.Controls.Grid)(target));
            return;
            case 167:
            this.Header4 = ((System.Windows.Controls.Grid)(target));
            return;
            case 168:
            this.PreAnalysis = ((System.Windows.Controls.Grid)(target));
            return;
            case 169:
            this.PreAnalyzePanel = ((System.Windows.Controls.Grid)(target));
            return;
            case 170:
            this.ToolTitle4 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 171:
            this.ToolDescription4 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 172:
            this.Restorebutton = ((System.Windows.Controls.Button)(target));
            return;
            case 173:
            this.textBlock18_Copy = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 174:
            this.InitialState5 = ((System.Windows.Controls.Grid)(target));
            return;
            case 175:
            this.RestoreOriginalradioButton9 = ((System.Windows.Controls.RadioButton)(target));
            return;
            case 176:
            this.RestoreWindowsradioButton5 = ((System.Windows.Controls.RadioButton)(target));
            return;
            case 177:
            this.Backbutton = ((System.Windows.Controls.Button)(target));
            return;
            case 178:
            this.button1 = ((System.Windows.Controls.Button)(target));
            return;
            case 179:
            this.Nextbutton = ((System.Windows.Controls.Button)(target));
            return;
            case 180:
            this.ConfirmOptimizationOverlay = ((System.Windows.Controls.Grid)(target));
            return;
            case 181:
            this.Transparentback = ((System.Windows.Controls.Border)(target));
            return;
            case 182:
            this.BorderContent = ((System.Windows.Controls.Border)(target));
            return;
            case 183:
            this.ConfirmOptimizeHeaderText = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 184:
            this.OptimizationOKbutton = ((System.Windows.Controls.Button)(target));
            return;
            case 185:
            this.OptimizationCancelbutton = ((System.Windows.Controls.Button)(target));
            return;
            case 186:
            this.ConfirmMessage = ((System.Windows.Controls.TextBlock)(target));
            return;
            default:
            _contentLoaded = true;
            return;
            }
        }
    }
}
