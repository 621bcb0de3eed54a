/*
 * Declares an internal callback that reports progress for an ID and returns a boolean result
 * through an Action.
 */
namespace GooglePlayGames
{
    using System;
    using GooglePlayGames.BasicApi;

    internal delegate void ReportProgress (string id, double progress,
                                           Action<bool> callback);

}
