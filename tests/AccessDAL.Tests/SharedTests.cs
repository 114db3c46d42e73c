/*
 * Unit tests cover two helpers: ErrorCollection.Filter, which selects tilde-separated error
 * entries by their second field, and DBLibrary.IsNull, which turns null or DBNull into a fallback
 * value.
 */
using System;
using Bralerio.AppServices.Exception;
using Bralerio.Shared.DataAccess;
using Xunit;

namespace AccessDAL.Tests
{
    public class SharedTests
    {
        [Fact]
        public void FilterKeepsTheEntriesOfOneErrorType()
        {
            ErrorCollection errors = new ErrorCollection { "0~0~Name~Name is required.", "1~1~Code~Duplicate Code.", "2~1~Name~Duplicate Name." };

            // Entries whose second field is 1 are expected under DatabaseConstraintErrors, and
            // those with 0 under Validation.
            Assert.Equal(new[] { "1~1~Code~Duplicate Code.", "2~1~Name~Duplicate Name." }, errors.Filter(ErrorTypes.DatabaseConstraintErrors));
            Assert.Equal(new[] { "0~0~Name~Name is required." }, errors.Filter(ErrorTypes.Validation));
        }

        [Fact]
        public void IsNullGivesTheValueTheDefaultOrTheTypesEmptyValue()
        {
            Assert.Equal(5, DBLibrary.IsNull(5, typeof(int)));
            // With no default given, DBNull maps to the type's empty value, 0 for int, while an
            // explicit third argument overrides it.
            Assert.Equal(0, DBLibrary.IsNull(DBNull.Value, typeof(int)));
            Assert.Equal("", DBLibrary.IsNull(null, typeof(string)));
            Assert.Equal(false, DBLibrary.IsNull(DBNull.Value, typeof(bool)));
            Assert.Equal(true, DBLibrary.IsNull(DBNull.Value, typeof(bool), true));
        }
    }
}
