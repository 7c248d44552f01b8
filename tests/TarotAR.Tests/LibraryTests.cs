// The library's example scene (example --library) runs through its drag, drop, program and steps.
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace TarotAR.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void ExampleSceneDocksTheCardCountsTheDropAndFinishesItsSteps()
        {
            PlayerLoop.Reset();
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try { Assert.Equal(0, Library.Run()); }
            finally { Console.SetOut(console); }
            Assert.Contains("card docked in Dock (dock holds Card), drops 1", output.ToString());
            Assert.Contains("steps finished: True", output.ToString());
        }
    }
}
