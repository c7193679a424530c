using System;
using Xunit;

namespace Dalnetec.Tests
{
    public class WebTests
    {
        [Fact]
        public void SignedInUserReachesTheIndex()
        {
            var site = Site.SignIn("admin", "admin123");
            string html = site.Get("/Home/Index");
            Assert.Contains("admin", html);
            Assert.Contains("/User/List", html);
        }
    }
}
