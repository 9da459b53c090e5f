/*
 * The job type SDKModel.JobDictionary names for each reporting tool, by its report type.
 */
namespace talnenia.SDKModels
{
    internal class ToolJob<TReport>
    {
    }
}
