/*
 * Progress callback; OptionManagement passes each RID attempt number, 1 to 20.
 */
namespace CommonLoader
{
    public delegate void OnReportProgressCallback(int progress);
}
