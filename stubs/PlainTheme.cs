// Stand-in for a DockPanelSuite theme package (DockPanelSuite.ThemeVS2003 to ThemeVS2015, none of
// which is served here). DockPanel shows no DockContent while its Theme is the built-in default, so
// this theme takes every factory from the default theme's extender; documents show without drawn tabs.
using WeifenLuo.WinFormsUI.Docking;

namespace LibSolteria.Windows.Stubs
{
    public class PlainTheme : ThemeBase
    {
        public PlainTheme(DockPanelExtender defaults)
        {
            Extender.AutoHideStripFactory = defaults.AutoHideStripFactory;
            Extender.AutoHideWindowFactory = defaults.AutoHideWindowFactory;
            Extender.WindowSplitterControlFactory = defaults.WindowSplitterControlFactory;
            Extender.DockWindowFactory = defaults.DockWindowFactory;
            Extender.DockPaneSplitterControlFactory = defaults.DockPaneSplitterControlFactory;
            Extender.DockPaneCaptionFactory = defaults.DockPaneCaptionFactory;
            Extender.DockPaneStripFactory = defaults.DockPaneStripFactory;
            Extender.DockIndicatorFactory = defaults.DockIndicatorFactory;
            Extender.DockOutlineFactory = defaults.DockOutlineFactory;
            Extender.PaneIndicatorFactory = defaults.PaneIndicatorFactory;
            Extender.PanelIndicatorFactory = defaults.PanelIndicatorFactory;
        }
    }
}
