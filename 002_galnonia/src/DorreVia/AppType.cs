/*
 * Defines three application kinds numbered from one, so default(AppType) names none.
 */
namespace DorreVia
{
    internal enum AppType
    {
        WindowsForms = 1,
        WPF = 2,
        NewGrid = 3
    }
}
