using System;
using System.Collections.Generic;
using EnvDTE;

namespace BlueprintsMenuTypes
{
    /// <summary>What a package hands the IDE when asked; see IPackageInfoRequestType.</summary>
    public interface IPackageInfo
    {
        Object PIObjectRequest(IPackageInfoRequestType type);
    }

    public enum IPackageInfoRequestType
    {
        MenuList,
    }

    public interface IPIMenuItem
    {
        Guid MenuAction { get; }
        string MenuText { get; }
        byte Priority { get; }
    }

    /// <summary>Builds the menu for a selection; null when there is none.</summary>
    public interface IPIMenuList
    {
        List<IPIMenuItem> GetMenuList(Microsoft.SoftwareFactories.Blueprints.MenuListArgs MLargs);
    }
}

namespace Microsoft.SoftwareFactories.Blueprints
{
    /// <summary>The kind of object selected in the IDE when a menu is asked for.</summary>
    public enum dteType
    {
        DTEobj_SOLUTION,
        DTEobj_PROJECT_ITEM,
        DTEobj_ITEM,
    }

    /// <summary>The selection a menu is built for: its kind, the object, the IDE and the file's path.</summary>
    public class MenuListArgs
    {
        public MenuListArgs(dteType type, object selected, DTE dte, string pathname)
        {
            Type = type;
            Selected = selected;
            Dte = dte;
            Pathname = pathname;
        }

        public dteType Type { get; private set; }
        public object Selected { get; private set; }
        public DTE Dte { get; private set; }
        public string Pathname { get; private set; }
    }

    /// <summary>A menu visibility rule set: the built-in BlueprintsMenuFilters or a package's resource.</summary>
    public interface IMenuFilter
    {
        bool Visible(BASMParams theParams, MenuListArgs mlArgs, String customArg);
        bool FilterSupported(String filterName);
    }
}
