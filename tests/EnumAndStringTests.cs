/*
 * Checks the descriptions built from EnumDescription attributes on a flags enum, and the parsing
 * extensions that fall back to a default.
 */
using System;
using System.Linq;
using Framework.Utility.EnumHelper;
using Framework.Utility.Extensions;
using Xunit;

namespace Framework.Utility.Tests
{
    [Flags]
    public enum Right
    {
        [EnumDescription("读")]
        Read = 1,
        [EnumDescription("写")]
        Write = 2,
        /// <summary>
        /// Hidden has no description, so the item list leaves it out and splitting a combined value
        /// drops it.
        /// </summary>
        Hidden = 4,
        [EnumDescription("删除")]
        Delete = 8
    }

    public class EnumAndStringTests
    {
        [Fact]
        public void EnumDescriptionsComeFromTheAttributes()
        {
            var helper = Helper.Instance;
            var items = helper.GetItemList<Right>();
            Assert.Equal(new long[] { 1, 2, 8 }, items.Select(i => i.Value));
            Assert.Equal(new[] { "读", "写", "删除" }, items.Select(i => i.Description));
            Assert.Equal("写", helper.GetDescription(Right.Write));
            // Splitting Read|Delete|Hidden, which is 13, yields only 1 and 8.
            Assert.Equal(new long[] { 1, 8 }, helper.GetValues(Right.Read | Right.Delete | Right.Hidden));
            Assert.Equal("读,删除", helper.GetDescriptions(Right.Read | Right.Delete));
            // The map is built once per type and kept, so a second call hands out the same items.
            Assert.Same(items[0], helper.GetItemList<Right>()[0]);
        }

        [Fact]
        public void ParsingGivesTheValueOrTheDefault()
        {
            // Parsing returns the value, or the given default when the text is empty or does not
            // parse; "yes" is not a bool, so the null default comes back.
            Assert.Equal(42, "42".ParseToBaseType2(0));
            Assert.Equal(-1, "4x".ParseToBaseType2(-1));
            Assert.Equal(7L, "".ParseToBaseType2(7L));
            Assert.Equal(2.5m, "2.5".ParseToBaseType3<decimal>(null));
            Assert.Null("yes".ParseToBaseType3<bool>(null));
            Assert.Equal(true, "True".ParseToBaseType3<bool>(false));
        }

        [Fact]
        public void ParsingAnUnsupportedTypeThrows()
        {
            // Guid is not a supported target, so both forms throw ArgumentException instead of
            // returning the default.
            Assert.Throws<ArgumentException>(() => "x".ParseToBaseType2(Guid.Empty));
            Assert.Throws<ArgumentException>(() => "x".ParseToBaseType3<Guid>(null));
        }
    }
}
