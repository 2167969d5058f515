/*
 * Checks the licence rules and the extension's saved data. The tests cover Run stopping past the
 * used-by date, validate without a validator, the day comparison in validUsedByDate, and a Save
 * then Load round trip of the extension's Data through a stream.
 */
using System;
using System.IO;

using Autodesk.Revit.DB;
using REX.Extension1;
using REX.Extension1.Main.Revit;
using Xunit;

namespace Extension1.Tests
{
    public class LicenceAndDataTests
    {
        [Fact]
        public void RunRefusesOncePastTheUsedByDateAndRunsNoRegression()
        {
            Document doc = Host.NewProject();
            Extension extension = Host.NewExtension(doc);
            // Starts as true, so the assert shows that Run itself returned false.
            bool ran = true;

            string output = Host.Console(() => ran = extension.Run());

            Assert.False(ran);
            Assert.Contains("Licence: 2014-03-31 was the last day this version could be used.", output);
            // No Success line shows that the regression suite, which prints one for each passing
            // check, never ran.
            Assert.DoesNotContain("Success", output);
        }

        [Fact]
        public void AbsentValidatorGivesBadSerial()
        {
            Assert.Equal(PELVEZAAntiPiracy.ValidationResult.BAD_SERIAL, new ExtensionRevit.ExtensionLicence().validate());
        }

        [Fact]
        public void UsedByDayItselfIsValidAndTheDayAfterIsNot()
        {
            PELVEZAAntiPiracy licence = new PELVEZAAntiPiracy();
            DateTime today = DateTime.Now, yesterday = today.AddDays(-1), tomorrow = today.AddDays(1);

            // The used-by day counts as valid: today and later dates pass and any earlier date
            // fails, across a year boundary too.
            Assert.True(licence.validUsedByDate((uint)today.Year, (uint)today.Month, (uint)today.Day));
            Assert.True(licence.validUsedByDate((uint)tomorrow.Year, (uint)tomorrow.Month, (uint)tomorrow.Day));
            Assert.False(licence.validUsedByDate((uint)yesterday.Year, (uint)yesterday.Month, (uint)yesterday.Day));
            Assert.False(licence.validUsedByDate((uint)today.Year - 1, 12, 31));
            Assert.True(licence.validUsedByDate((uint)today.Year + 1, 1, 1));
        }

        [Fact]
        public void DataSavedWithTheDocumentLoadsBackAsANewInstance()
        {
            Extension extension = Host.NewExtension(Host.NewProject());
            Data data = (Data)extension.ExtensionData;
            DataSerializable before = data.DataSerializableRef;
            MemoryStream stored = new MemoryStream();

            Assert.True(data.Save(stored));
            // Save leaves the stream position at its end, so rewinding lets Load read from the
            // start.
            stored.Position = 0;
            Assert.True(data.Load(stored));

            Assert.Equal(1, data.VersionCurrent);
            Assert.NotNull(data.DataSerializableRef);
            // Load replaces the serialized object with a new instance rather than refilling the
            // old one.
            Assert.NotSame(before, data.DataSerializableRef);
        }
    }
}
