using System.IO;
using Example;
using NS_ZenbeVex;
using Xunit;

namespace ZenbeVex.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        [Fact]
        public void AwakeBindsConfigDefaultsAndLoadsTheTransformationBank()
        {
            var host = new Host(Path.Combine(Path.GetTempPath(), "zbv-tests", Path.GetRandomFileName()));
            host.LoadPlugin();

            Assert.Empty(StandIn.Engine.Errors);

            Assert.Equal(UnityEngine.KeyCode.C, MainPlugin.Config_TransformKey.Value);
            Assert.Equal(0.1f, MainPlugin.Config_ZenkaiMult.Value);
            Assert.True(File.Exists(host.ConfigFilePath));
            for (int i = 0; i < 27; i++) Assert.NotNull(TransformationBank.GetLoadedTransformation(i));
            Assert.Null(TransformationBank.GetLoadedTransformation(27));
        }
    }
}
