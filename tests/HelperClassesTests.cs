/*
 * Tests the HelperClasses copy utilities and the collection extension methods on small local
 * types. CopyCommonProperties copies same-named properties into a ref target, and CloneObject
 * makes a deep copy that includes private state. Remove, Exists and Sort act on an
 * ObservableCollection in place.
 */
using System.Collections.ObjectModel;
using HelperClasses;
using Xunit;

namespace FenveRia.Tests
{
    public class HelperClassesTests
    {
        public class Source { public string Name { get; set; } public int Count { get; set; } public double Extra { get; set; } }
        /// <summary>
        /// Target shares only Name and Count with Source, keeps its own Other, and has a get-only
        /// Extra, so the copy must leave Other alone and get past the property it cannot write.
        /// </summary>
        public class Target { public string Name { get; set; } public int Count { get; set; } public string Other { get; set; } public double Extra { get { return 0; } } }

        public enum Kind { None, Sand }
        public class Inner { public string Label { get; set; } public double Value { get; set; } }
        /// <summary>
        /// Outer mixes a value, an enum, a nested object, a null reference and a private property
        /// that only GetSecret and SetSecret can reach.
        /// </summary>
        public class Outer { public int Id { get; set; } public Kind Kind { get; set; } public Inner Inner { get; set; } public Inner Missing { get; set; } private string Secret { get; set; } public string GetSecret() { return Secret; } public void SetSecret(string s) { Secret = s; } }

        [Fact]
        public void CopyCommonPropertiesCopiesSameNamedProperties()
        {
            Target target = new Target { Other = "kept" };
            Copy.CopyCommonProperties(new Source { Name = "sensor", Count = 3, Extra = 1.5 }, ref target);
            Assert.Equal("sensor", target.Name);
            Assert.Equal(3, target.Count);
            Assert.Equal("kept", target.Other);
        }

        [Fact]
        public void CloneObjectMakesIndependentDeepCopy()
        {
            Outer original = new Outer { Id = 7, Kind = Kind.Sand, Inner = new Inner { Label = "a", Value = 2.5 } };
            original.SetSecret("hidden");
            Outer clone = (Outer)Copy.CloneObject(original);

            Assert.Equal(7, clone.Id);
            Assert.Equal(Kind.Sand, clone.Kind);
            Assert.Equal("hidden", clone.GetSecret());
            Assert.Null(clone.Missing);
            // NotSame shows the nested object was copied, not shared.
            Assert.NotSame(original.Inner, clone.Inner);
            Assert.Equal("a", clone.Inner.Label);
            Assert.Equal(2.5, clone.Inner.Value);

            // Changing the clone must leave the original as it was.
            clone.Inner.Label = "b";
            clone.Id = 8;
            Assert.Equal("a", original.Inner.Label);
            Assert.Equal(7, original.Id);
        }

        [Fact]
        public void CollectionExtensions()
        {
            ObservableCollection<int> numbers = new ObservableCollection<int> { 1, 2, 3, 4, 5, 6 };
            // Remove returns the number of items removed: here 3 (2, 4, 6), and 0 when nothing
            // matches.
            Assert.Equal(3, numbers.Remove(n => n % 2 == 0));
            Assert.Equal(new[] { 1, 3, 5 }, numbers);
            Assert.Equal(0, numbers.Remove(n => n > 10));

            Assert.True(numbers.Exists(3));
            Assert.False(numbers.Exists(2));

            // Duplicates included.
            ObservableCollection<int> unsorted = new ObservableCollection<int> { 3, 1, 2, 1 };
            // Sorts ascending in place, keeping both 1s.
            unsorted.Sort();
            Assert.Equal(new[] { 1, 1, 2, 3 }, unsorted);
        }
    }
}
