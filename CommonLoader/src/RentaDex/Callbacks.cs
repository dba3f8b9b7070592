/*
 * Callback shapes: an integer progress, plus status and result XML text.
 */
namespace RentaDex
{
    public delegate void ProgressCallback(int progress);

    public delegate void StatusCallback(string statusXML);

    public delegate void ResultCallback(string resultXML);
}
