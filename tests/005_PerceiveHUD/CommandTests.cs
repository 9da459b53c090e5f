using Xunit;

namespace talnenia.Tests.PerceiveHUD
{
    using Command = global::PerceiveHUD.Command;
    using Responses = global::PerceiveHUD.Command.CommandResponses;

    /// <summary>
    /// The window's dispatch (PerceiveHUDWindow's CommandEntered handler) lives in a WPF Window and
    /// can't be loaded under Mono; what it switches on is Command.Process, tested here.
    /// </summary>
    public class CommandTests
    {
        [Fact]
        public void ProcessTakesATypedNameInAnyCase()
        {
            Assert.Equal(Responses.DISCONNECT, new Command("disconnect", "disconnect", new string[0]).Process());
        }

        [Fact]
        public void ProcessTreatsQAsExitAndAnyOtherUnknownNameAsRaw()
        {
            Assert.Equal(Responses.EXIT, new Command("q", "q", new string[0]).Process());
            Assert.Equal(Responses.RAW, new Command("dir C:", "dir", new[] { "C:" }).Process());
        }

        [Fact]
        public void GetDescriptionFormatsTheNameThenTheFirstAndOtherArgs()
        {
            Assert.Equal("HELP a, b.", new Command("help a b", "help", new[] { "a", "b" }).GetDescription("{0}", " {0}", ", {0}", "."));
            Assert.Equal("HELP.", new Command("help", "help", new string[0]).GetDescription("{0}", " {0}", ", {0}", "."));
        }
    }
}
