/*
 * Checks two string extensions with xUnit: SplitByLength cuts fixed-size chunks, and Wrap breaks
 * text between words within a width.
 */
using System.Linq;
using Xunit;

namespace Game.Tests {
   public class StringExtensionsTests {
      [Fact]
      public void SplitByLengthGivesFullChunksAndAShorterLastOne(){
         Assert.Equal( new[]{ "abc", "def", "g" }, "abcdefg".SplitByLength( 3 ).ToArray());
      }

      [Fact]
      public void WrapBreaksBetweenWordsBeforeALineOverflows(){
         // "three four" is exactly 10 characters, yet the test expects it split, so a line
         // reaching the width counts as overflowing.
         Assert.Equal( new[]{ "one two", "three", "four" }, "one two three four".Wrap( 10 ));
      }
   }
}
