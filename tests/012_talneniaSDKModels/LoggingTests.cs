/*
 * Checks the static Logging front end: which messages reach Logging.Logger, what Log returns, and
 * how an exception is split into lines. Recorder stores each call as "category priority message",
 * so the expected arrays show both the filter and the order of calls. Logging.Logger is static, so
 * each test sets it and restores null in finally.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Logging;
using talnenia.SDKModels;
using Xunit;

namespace talnenia.Tests.SDKModels
{
    public class LoggingTests
    {
        class Recorder : ILoggerFacade
        {
            public readonly List<string> Lines = new List<string>();
            public void Log(string message, Category category, Priority priority) => Lines.Add(category + " " + priority + " " + message);
        }

        [Fact]
        public void FilterPassesExceptionsAndDropsLowPriorityInfo()
        {
            // With no logger set, an exception message still returns 1.
            Assert.Equal(1, Logging.Log("nobody listens", Category.Exception, Priority.Low));
            var recorder = new Recorder();
            Logging.Logger = recorder;
            try
            {
                // Low-priority info is filtered out and returns 0.
                Assert.Equal(0, Logging.Log("dropped", Category.Info, Priority.Low));
                Logging.Log("kept", Category.Exception, Priority.Medium);
                // 006's Controller hands its log codes over as integers in its own enum order.
                Logging.ExternalLog("from the controller", 1, 3);

                Assert.Equal(new[] { "Exception Medium kept", "Exception Low from the controller" }, recorder.Lines);
            }
            finally
            {
                Logging.Logger = null;
            }
        }

        [Fact]
        public void AnExceptionIsLoggedWithItsMessageAndWithoutAMissingStackTrace()
        {
            var recorder = new Recorder();
            Logging.Logger = recorder;
            try
            {
                // Returns 0 and writes two lines: the message, then the exception's own message.
                Assert.Equal(0, Logging.Log("while saving", new InvalidOperationException("disk full"), Category.Exception, Priority.Low));

                Assert.Equal(new[] { "Exception Low while saving", "Exception Low disk full" }, recorder.Lines);
            }
            finally
            {
                Logging.Logger = null;
            }
        }
    }
}
