// VariableManager keeps named values for the whole process.
using BelteMex;
using Xunit;

namespace TarotAR.Tests
{
    public class VariableManagerTests
    {
        /// <summary>
        /// Each test writes and reads the same process-wide store, so names set here stay visible
        /// to any later test that uses them.
        /// </summary>
        [Fact]
        public void ValuesAreKeptByNameAndOverwritten()
        {
            VariableManager.SetVar("score", 3);
            VariableManager.SetVar<string>("player", "ann");
            Assert.Equal(3, VariableManager.GetVar<int>("score"));
            Assert.Equal("ann", VariableManager.GetVar("player"));
            // Setting a name that already exists replaces its value, and the untyped GetVar then
            // returns the boxed 4.
            VariableManager.SetVar("score", 4);
            Assert.Equal(4, VariableManager.GetVar("score"));
            // An unset name reads as null through the untyped getter, while GetVar<int> on the
            // same name gives the int default, 0.
            Assert.Null(VariableManager.GetVar("none"));
            Assert.Equal(0, VariableManager.GetVar<int>("none"));
        }
    }
}
