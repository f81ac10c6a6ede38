/*
 * Sorting orders for the base UI and dialogs, the transition sorting layer name, and the design
 * height.
 */
namespace ElbeLor.Pelnoro.Conf
{
    public static class UIConfig
    {
        public static int BaseUISortingOrder = 5;
        public static int DialogSortingOrder = 20;
        public static string SortingLayerTransition = "Transition";
        // The design resolution's height, in pixels.
        public static int DesignHeight = 1920;
    }
}
