/*
 * Navigation option enums; SaverSideFavor picks the first axis searched, and Sides values index
 * GetWorldEdges' result.
 */
namespace WelroVik.AmazingUINavigation
{
    public enum NavigationRefreshMode { OnStart = 0, WhenCalledOnly = 1 }

    public enum SaverSideFavor { X = 0, Y = 1 }

    public enum SelectableGetterMode { Manual = 0, Auto = 1, ManualAndAuto = 2 }

    public enum Sides { Left = 0, Top = 1, Right = 2, Bottom = 3 }
}
