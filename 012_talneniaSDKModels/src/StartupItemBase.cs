/*
 * Wraps one startup entry object, held by the base class as Item, in a bindable view model.
 * Deserialize reads the entry's fields from a JObject through runtime-bound member access. It
 * inverts the impact score, turns the community rank into two percentage labels and decides which
 * choice buttons show. The ON, OFF, DELAY and KeepON radio setters then write the user's choice
 * back: they change Enabled, write a flag on the wrapped entry for ON and DELAY, and add or remove
 * the entry's DisplayName in the keep-on table. These setters share the isTogglingSelection flag,
 * and their values only make sense after Deserialize has run.
 */
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.SDK.Interop;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Practices.Prism.Logging;
using Newtonsoft.Json.Linq;
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
namespace talnenia.SDKModels
{
  /// <summary>
  /// The entry object passed to the constructor goes to BaseProblemItem, and every later read or
  /// write targets that object through Item, so it must expose the members named by the string
  /// resources used below.
  /// </summary>
  public class StartupItemBase : BaseProblemItem
  {
    private string productName;
    private string publisher;
    private string type;
    private string fileName;
    private string commandLine;
    /// <summary>
    /// Stays null unless the entry carries a scalar value for the member read at the end of
    /// Deserialize.
    /// </summary>
    private bool? isValid;
    /// <summary>
    /// Holds the score after Deserialize inverts it, not the raw value from the entry.
    /// </summary>
    private int? impactScore;
    /// <summary>
    /// Set to -1 when no rating is known, including raw ranks of 0 and 100, so any value above -1
    /// is a usable percentage.
    /// </summary>
    private int socialRank;
    private string impactDescription;
    private string notApplicableOrNoData;
    private bool descriptionVisibility;
    private bool showImpactProgress;
    private bool blockedUnmanageableItemVisibility;
    private bool? enabled;
    private bool communityChoiceUnknownVisibility;
    private bool communityChoiceGridVisibility;
    private string communityChoice;
    private string communityChoice2;
    private TUDCategory category;
    private string status;
    /// <summary>
    /// Shared by all four radio setters: of each two changed radio setters that run while a
    /// selection handle exists, the first sets this and applies its choice, and the second only
    /// clears it.
    /// </summary>
    private bool isTogglingSelection;
    private bool delayRadioButton;
    private bool delayRadioButtonVisibility;
    private bool onRadioButtonVisibility;
    private bool offRadioButtonVisibility;
    private bool onRadioButton;
    private bool offRadioButton;
    private bool keepOnRadioButtonVisibility;
    private bool keepOnRadioButton;
    public string ProductName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.productName;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set
      {
        this.productName = value;
      }
    }
    public string Publisher
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.publisher;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set
      {
        this.publisher = value;
      }
    }
    public string Type
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.type;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.type = value;
      }
    }
    public string FileName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.fileName;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.fileName = value;
      }
    }
    public string CommandLine
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.commandLine;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set
      {
        this.commandLine = value;
      }
    }
    public bool? IsValid
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.isValid;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set
      {
        this.isValid = value;
      }
    }
    public int? ImpactScore
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.impactScore;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.impactScore = value;
      }
    }
    public int SocialRank
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.socialRank;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.socialRank = value;
      }
    }
    public string ImpactDescription
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.impactDescription;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.impactDescription = value;
      }
    }
    public string NotApplicableOrNoData
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.notApplicableOrNoData;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.notApplicableOrNoData = value;
      }
    }
    public bool DescriptionVisibility
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.descriptionVisibility;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // The equality guard keeps bindings from being notified when nothing changed; the other
        // notifying setters use the same pattern.
        if (this.descriptionVisibility == value)
          return;
        this.descriptionVisibility = value;
        this.RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.DescriptionVisibility));
      }
    }
    public bool ShowImpactProgress
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.showImpactProgress;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (this.showImpactProgress == value)
          return;
        this.showImpactProgress = value;
        this.RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.ShowImpactProgress));
      }
    }
    public bool BlockedUnmanageableItemVisibility
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.blockedUnmanageableItemVisibility;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (this.blockedUnmanageableItemVisibility == value)
          return;
        this.blockedUnmanageableItemVisibility = value;
        this.RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.BlockedUnmanageableItemVisibility));
      }
    }
    public bool? Enabled
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.enabled;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // Null means neither on nor off, which the DELAY setter uses.
        if (this.enabled == value)
          return;
        this.enabled = value;
        this.RaisePropertyChanged<bool?>((Expression<Func<bool?>>) (() => this.Enabled));
        // A change only marks the item as selected when a selection handle exists. So the
        // assignment made during Deserialize can set IsSelected back to true after Deserialize
        // cleared it.
        if (this.ToolResultSelectionHandle == null)
          return;
        this.IsSelected = true;
      }
    }
    public bool CommunityChoiceUnknownVisibility
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.communityChoiceUnknownVisibility;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (this.communityChoiceUnknownVisibility == value)
          return;
        this.communityChoiceUnknownVisibility = value;
        this.RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.CommunityChoiceUnknownVisibility));
      }
    }
    public bool CommunityChoiceGridVisibility
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.communityChoiceGridVisibility;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (this.communityChoiceGridVisibility == value)
          return;
        this.communityChoiceGridVisibility = value;
        this.RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.CommunityChoiceGridVisibility));
      }
    }
    public string CommunityChoice
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.communityChoice;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (this.communityChoice == value)
          return;
        this.communityChoice = value;
        this.RaisePropertyChanged<string>((Expression<Func<string>>) (() => this.CommunityChoice));
      }
    }
    public string CommunityChoice2
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.communityChoice2;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (this.communityChoice2 == value)
          return;
        this.communityChoice2 = value;
        this.RaisePropertyChanged<string>((Expression<Func<string>>) (() => this.CommunityChoice2));
      }
    }
    public TUDCategory Category
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.category;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (this.category == value)
          return;
        this.category = value;
        this.RaisePropertyChanged<TUDCategory>((Expression<Func<TUDCategory>>) (() => this.Category));
      }
    }
    public string Status
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.status;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (this.status == value)
          return;
        this.status = value;
        this.RaisePropertyChanged<string>((Expression<Func<string>>) (() => this.Status));
      }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SaveAsKeepOn(
      string Name,
      string Value = "")
    {
      // Raises the global modified flag before the write, so it is set even if the insert throws.
      ViewSettings.ItemsModified = true;
      // Rows are keyed by the entry's display name, and KeepONRadioButton always passes an empty
      // value.
      UserDBController.Instance.InsertValue(ControllerTables.StartupOptimizerKeepOnTable, Name, (object) Value, true);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DeleteAsKeepOn(
      string Name)
    {
      ViewSettings.ItemsModified = true;
      UserDBController.Instance.DeleteValue(ControllerTables.StartupOptimizerKeepOnTable, Name);
    }
    /// <summary>
    /// Does the same as reading ((dynamic)target).name, resolved at run time with StartupItemBase
    /// as the access context. A new call site is created on every call, so nothing is cached
    /// between reads.
    /// </summary>
    private static dynamic GetItemMember(object target, string name)
    {
      CallSite<Func<CallSite, object, object>> site = CallSite<Func<CallSite, object, object>>.Create(Binder.GetMember(CSharpBinderFlags.None, name, typeof (StartupItemBase), new CSharpArgumentInfo[1]
      {
        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, (string) null)
      }));
      return site.Target(site, target);
    }
    private static void SetItemMember(object target, string name, bool value)
    {
      // The value argument is bound with its compile-time type bool, so the target's member
      // receives a bool and not an object.
      CallSite<Func<CallSite, object, bool, object>> site = CallSite<Func<CallSite, object, bool, object>>.Create(Binder.SetMember(CSharpBinderFlags.None, name, typeof (StartupItemBase), new CSharpArgumentInfo[2]
      {
        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, (string) null),
        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, (string) null)
      }));
      site.Target(site, target, value);
    }
    public bool DELAYRadioButton
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.delayRadioButton;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (this.delayRadioButton == value)
          return;
        this.delayRadioButton = value;
        this.RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.DELAYRadioButton));
        // Without a selection handle only the UI state changes; the entry and Enabled are left
        // alone.
        if (this.ToolResultSelectionHandle == null)
          return;
        if (!this.isTogglingSelection)
        {
          this.isTogglingSelection = true;
          // Writes true to the entry member named by resource 6760. ONRadioButton writes false to
          // the same member, so this flag separates delay from on.
          StartupItemBase.SetItemMember(this.RawData, StringResources.Get(6760), true);
          // An empty Enabled, neither on nor off, marks the delayed state; through the Enabled
          // setter it also marks the item selected.
          this.Enabled = new bool?();
        }
        else
          this.isTogglingSelection = false;
      }
    }
    public bool DELAYRadioButtonVisibility
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.delayRadioButtonVisibility;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (this.delayRadioButtonVisibility == value)
          return;
        this.delayRadioButtonVisibility = value;
        this.RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.DELAYRadioButtonVisibility));
      }
    }
    public bool ONRadioButtonVisibility
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.onRadioButtonVisibility;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (this.onRadioButtonVisibility == value)
          return;
        this.onRadioButtonVisibility = value;
        this.RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.ONRadioButtonVisibility));
      }
    }
    public bool OFFRadioButtonVisibility
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.offRadioButtonVisibility;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (this.offRadioButtonVisibility == value)
          return;
        this.offRadioButtonVisibility = value;
        this.RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.OFFRadioButtonVisibility));
      }
    }
    public bool ONRadioButton
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.onRadioButton;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (this.onRadioButton == value)
          return;
        this.onRadioButton = value;
        this.RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.ONRadioButton));
        if (this.ToolResultSelectionHandle == null)
          return;
        if (!this.isTogglingSelection)
        {
          this.isTogglingSelection = true;
          // Clears the same entry flag that DELAYRadioButton sets, then switches the item on.
          StartupItemBase.SetItemMember(this.RawData, StringResources.Get(6760), false);
          this.Enabled = new bool?(true);
        }
        else
          this.isTogglingSelection = false;
      }
    }
    public bool OFFRadioButton
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.offRadioButton;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // Unlike the ON and DELAY setters, the change block does not return early, so the keep-on
        // removal below also runs when true is set again.
        if (this.offRadioButton != value)
        {
          this.offRadioButton = value;
          this.RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.OFFRadioButton));
          if (this.ToolResultSelectionHandle != null)
          {
            if (!this.isTogglingSelection)
            {
              this.isTogglingSelection = true;
              // Only Enabled changes here; the flag on the entry written by ON and DELAY is left
              // as it was.
              this.Enabled = new bool?(false);
            }
            else
              this.isTogglingSelection = false;
          }
        }
        // Runs on every assignment of true while a handle exists. Clearing OFF, as a switch to
        // keep-on does, leaves the keep-on row alone.
        if (this.ToolResultSelectionHandle == null || !value)
          return;
        this.DeleteAsKeepOn(this.DisplayName);
      }
    }
    public bool KeepONRadioButtonVisibility
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.keepOnRadioButtonVisibility;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (this.keepOnRadioButtonVisibility == value)
          return;
        this.keepOnRadioButtonVisibility = value;
        this.RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.KeepONRadioButtonVisibility));
      }
    }
    public bool KeepONRadioButton
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.keepOnRadioButton;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // Same structure as OFFRadioButton: the notify and toggle block runs only on a change,
        // while the save or removal below runs on every assignment.
        if (this.keepOnRadioButton != value)
        {
          this.keepOnRadioButton = value;
          this.RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.KeepONRadioButton));
          if (this.ToolResultSelectionHandle != null)
          {
            if (!this.isTogglingSelection)
            {
              this.isTogglingSelection = true;
              this.Enabled = new bool?(true);
            }
            else
              this.isTogglingSelection = false;
          }
        }
        // While a handle exists, choosing keep-on saves its row and leaving keep-on removes it.
        if (this.ToolResultSelectionHandle == null)
          return;
        if (value)
          this.SaveAsKeepOn(this.DisplayName, "");
        else
          this.DeleteAsKeepOn(this.DisplayName);
      }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public StartupItemBase(
      object item)
      : base(item)
    {
      // Defaults before Deserialize: description, on and off buttons visible, and the
      // unknown-community label visible. The community grid and the delay button stay hidden until
      // something sets them.
      this.descriptionVisibility = true;
      this.communityChoiceUnknownVisibility = true;
      // Both community labels start with the same resource text, which Deserialize replaces only
      // when a usable rank exists.
      this.communityChoice = StringResources.Get(6778);
      this.communityChoice2 = StringResources.Get(6778);
      this.onRadioButtonVisibility = true;
      this.offRadioButtonVisibility = true;
      // Read once at construction, so a later change to ViewSettings.ShowKeepOnButton does not
      // reach existing items.
      this.keepOnRadioButtonVisibility = ViewSettings.ShowKeepOnButton;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Deserialize()
    {
      base.Deserialize();
      try
      {
        object item = this.RawData;
        // Entries that are not JObjects keep only what base.Deserialize and the constructor set.
        if (!(item is JObject))
          return;
        // Cleared first so reading the entry does not leave the item selected. The Enabled
        // assignment near the end may set it again when a selection handle exists.
        this.IsSelected = false;
        this.CommandLine = StartupItemBase.GetItemMember(item, StringResources.Get(6788));
        this.ProductName = StartupItemBase.GetItemMember(item, StringResources.Get(6816));
        this.Publisher = StartupItemBase.GetItemMember(item, StringResources.Get(6844));
        this.FileName = StartupItemBase.GetItemMember(item, StringResources.Get(1362));
        this.ImpactScore = StartupItemBase.GetItemMember(item, StringResources.Get(6866));
        // Starts at the no-rating value and is replaced only when the rank member holds a scalar
        // JValue.
        this.SocialRank = -1;
        if (StartupItemBase.GetItemMember(item, StringResources.Get(6894)) is JValue)
          this.SocialRank = StartupItemBase.GetItemMember(item, StringResources.Get(6894));
        int? score = this.ImpactScore;
        // Inverts the score against 9, so a raw 3 becomes 6 and a raw 8 becomes 1.
        if (score.HasValue && score.GetValueOrDefault() != 0)
        {
          this.ImpactScore = new int?(9 - score.GetValueOrDefault());
        }
        else
        {
          // A missing or zero score hides the impact progress and stores 9.
          this.ShowImpactProgress = false;
          this.ImpactScore = new int?(9);
        }
        // This category may be overridden by the publisher check below. That override comes before
        // the community visibility check, which reads the result.
        this.Category = (TUDCategory) StartupItemBase.GetItemMember(item, StringResources.Get(6920));
        // A case-insensitive substring match of either resource text in DisplayName hides the OFF
        // and DELAY buttons, leaving only ON and keep-on.
        if (this.DisplayName.IndexOf(StringResources.Get(6940), 0, StringComparison.CurrentCultureIgnoreCase) != -1 || this.DisplayName.IndexOf(StringResources.Get(6956), 0, StringComparison.CurrentCultureIgnoreCase) != -1)
        {
          this.OFFRadioButtonVisibility = false;
          this.DELAYRadioButtonVisibility = false;
        }
        if (string.Equals(this.Publisher, StringResources.Get(6976), StringComparison.InvariantCultureIgnoreCase))
          this.Category = TUDCategory.Microsoft;
        // Ranks of 0 and 100 are treated like a missing rank, so neither percentage label is built
        // for them.
        if (this.SocialRank == 0 || this.SocialRank == 100)
          this.SocialRank = -1;
        if (this.SocialRank > -1)
        {
          // With a rank of 30, CommunityChoice becomes "70" and CommunityChoice2 becomes "30",
          // each followed by the resource 7020 suffix.
          int otherShare = 100 - this.SocialRank;
          this.CommunityChoice = otherShare.ToString() + StringResources.Get(7020);
          this.CommunityChoice2 = this.SocialRank.ToString() + StringResources.Get(7020);
          // Any usable rank hides the unknown label. The grid shows only when the category is not
          // Unknown, so an Unknown-category item shows neither.
          if (this.Category != TUDCategory.Unknown)
          {
            this.CommunityChoiceUnknownVisibility = false;
            this.CommunityChoiceGridVisibility = true;
          }
          else
          {
            this.CommunityChoiceUnknownVisibility = false;
            this.CommunityChoiceGridVisibility = false;
          }
        }
        // Both the check and the read use GetItemMember, so the member is looked up twice. A
        // missing or non-scalar member leaves Enabled untouched.
        if (StartupItemBase.GetItemMember(item, StringResources.Get(192)) is JValue)
          this.Enabled = new bool?((bool) StartupItemBase.GetItemMember(item, StringResources.Get(192)));
        // Same pattern as Enabled: IsValid is only set from a scalar value.
        if (StartupItemBase.GetItemMember(item, StringResources.Get(7026)) is JValue)
          this.IsValid = new bool?((bool) StartupItemBase.GetItemMember(item, StringResources.Get(7026)));
      }
      catch (Exception ex)
      {
        // Any failure is logged at low priority and swallowed. Properties assigned before the
        // failing step keep their new values, and later ones keep their previous values.
        Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Microsoft.Practices.Prism.Logging.Category.Exception, Priority.Low, true);
      }
    }
  }
}
