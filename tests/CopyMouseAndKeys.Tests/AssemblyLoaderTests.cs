using System;
using System.Reflection;
using Costura;
using Xunit;

namespace CopyMouseAndKeys.Tests
{
    public class AssemblyLoaderTests
    {
        [Fact]
        public void ResolvesDevExpressFromEmbeddedResource()
        {
            // Calls the resolver directly, so the result cannot come from normal probing.
            Assembly assembly = AssemblyLoader.ResolveAssembly(null, new ResolveEventArgs("DevExpress.Utils.v17.2, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"));

            // A found type proves the bytes are the real DevExpress assembly.
            Assert.NotNull(assembly.GetType("DevExpress.XtraEditors.XtraForm"));
            // 从资源的字节加载，没有文件位置；测试目录里也没有这个 dll
            Assert.Equal("", assembly.Location);
        }

        [Fact]
        public void NotEmbeddedNameIsCachedAsFailed()
        {
            Assert.Null(AssemblyLoader.ResolveAssembly(null, new ResolveEventArgs("NotEmbedded")));

            // 可重定向的名字失败后交给常规加载，第二次直接从失败缓存返回 null
            string name = "System.Web.Services, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a, Retargetable=Yes";
            Assert.NotNull(AssemblyLoader.ResolveAssembly(null, new ResolveEventArgs(name)));
            // Passes only after the call above has run, because the null comes from the failure
            // cache.
            Assert.Null(AssemblyLoader.ResolveAssembly(null, new ResolveEventArgs(name)));
        }
    }
}
