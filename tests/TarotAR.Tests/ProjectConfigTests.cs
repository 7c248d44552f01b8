// ProjectConfig keeps its configuration values: the ConfigFile goes through an XML file and back.
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DalroRo.Standard;
using Xunit;
using Config = DalroRo.Standard.ProjectConfig.ConfigFile;

namespace TarotAR.Tests
{
    public class ProjectConfigTests
    {
        [Fact]
        public void ConfigFileRoundTripsThroughXml()
        {
            // One named value and one named array, enough to cover both lists of the file.
            var config = new Config
            {
                Values = new List<Config.ConfigValue> { new Config.ConfigValue { Name = "speed", Value = "2.5" } },
                Arrays = new List<Config.ConfigArray> { new Config.ConfigArray { Name = "cards", Array = new[] { "TP01", "TM01" } } }
            };
            // XmlSerializer writes the public members, so the lists appear as elements such as
            // <Values>.
            var serializer = new XmlSerializer(typeof(Config));
            var text = new StringWriter();
            serializer.Serialize(text, config);
            Assert.Contains("<Values>", text.ToString());

            // Reading the same text back gives equal names, values and array items.
            var back = (Config)serializer.Deserialize(new StringReader(text.ToString()));
            Assert.Equal(("speed", "2.5"), (back.Values[0].Name, back.Values[0].Value));
            Assert.Equal(new[] { "TP01", "TM01" }, back.Arrays[0].Array);
        }
    }
}
