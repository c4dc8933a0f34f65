/*
 * Unit tests for the byte helpers of the package class. Each feeds fixed byte arrays and compares
 * the result with values worked out by hand. They cover checksums, joining, hex text, counting
 * packets in a stream, ordering, equality with hashing, indexing, and conversion between bytes and
 * long in both directions. NUnit's AreEqual compares arrays element by element, so expected arrays
 * need not be the same objects.
 */
using System.Collections;
using NUnit.Framework;

namespace EMS.Lib
{
    [TestFixture]
    public class Test_TPackageHandler
    {
        [Test]
        public void test_GetCheckSum()
        {
            // 0x68+0x00+0x0A+0x68+0x21+0x34+0x35+0xFA = 606, and 606 − 512 = 94 = 0x5E.
            byte[] package1 = new byte[] { 0x68, 0x00, 0x0A, 0x68, 0x21, 0x34, 0x35, 0xFA };
            byte expected1 = 0x5E;
            Assert.AreEqual(expected1, TPackageHandler.GetCheckSum(package1));

            // Eight zero bytes sum to 0.
            byte[] package2 = new byte[8];
            byte expected2 = 0x00;
            Assert.AreEqual(expected2, TPackageHandler.GetCheckSum(package2));

            // These thirteen bytes sum to 595, and 595 − 512 = 83 = 0x53.
            byte[] package3 = new byte[] { 0x68, 0x41, 0x00, 0x03, 0x00, 0x7F, 0x68, 0x21, 0x00, 0x03, 0x12, 0x34, 0x56 };
            byte expected3 = 0x53;
            Assert.AreEqual(expected3, TPackageHandler.GetCheckSum(package3));
        }

        [Test]
        public void test_Concatenate_BytesToBytes()
        {
            byte[] first = new byte[] { 0x01, 0x02, 0x03 };
            byte[] second = new byte[] { 0xB1, 0xB2, 0xB3, 0xB4, 0xB5 };
            byte[] expected = new byte[] { 0x01, 0x02, 0x03, 0xB1, 0xB2, 0xB3, 0xB4, 0xB5 };
            Assert.AreEqual(expected, TPackageHandler.Concatenate(first, second));
        }

        [Test]
        public void test_Concatenate_BytesToByte()
        {
            byte[] first = new byte[] { 0x01, 0x02, 0x03 };
            byte second = 0xB1;
            byte[] expected = new byte[] { 0x01, 0x02, 0x03, 0xB1 };
            Assert.AreEqual(expected, TPackageHandler.Concatenate(first, second));
        }

        [Test]
        public void test_Concatenate_ByteToBytes()
        {
            byte first = 0xA1;
            byte[] second = new byte[] { 0xB1, 0xB2, 0xB3 };
            byte[] expected = new byte[] { 0xA1, 0xB1, 0xB2, 0xB3 };
            Assert.AreEqual(expected, TPackageHandler.Concatenate(first, second));
        }

        [Test]
        public void test_Concatenate_ByteToByte()
        {
            byte first = 0xA1;
            byte second = 0xB1;
            byte[] expected = new byte[] { 0xA1, 0xB1 };
            Assert.AreEqual(expected, TPackageHandler.Concatenate(first, second));
        }

        [Test]
        public void test_Concatenate_MultiBytes()
        {
            // The trailing 0x00 in part1 must appear in the result at index 2 like any other byte.
            byte[] part1 = new byte[] { 0x01, 0x02, 0x00 };
            byte[] part2 = new byte[] { 0xB1 };
            byte[] part3 = new byte[] { 0xB2, 0xB3, 0xB4, 0xB5 };
            byte[] part4 = new byte[] { 0xC1, 0xC2, 0xC3 };
            byte[] part5 = new byte[] { 0xD1 };
            byte[] part6 = new byte[] { 0xE1, 0xE2 };
            byte[] expected = new byte[] { 0x01, 0x02, 0x00, 0xB1, 0xB2, 0xB3, 0xB4, 0xB5, 0xC1, 0xC2, 0xC3, 0xD1, 0xE1, 0xE2 };

            ArrayList list = new ArrayList();
            list.Add(part1);
            list.Add(part2);
            list.Add(part3);
            list.Add(part4);
            list.Add(part5);
            list.Add(part6);
            // Six parts of lengths 3, 1, 4, 3, 1 and 2 join into 14 bytes in list order.
            Assert.AreEqual(expected, TPackageHandler.Concatenate(list));
        }

        [Test]
        public void test_ChangeArryToStringUseSeparator()
        {
            byte[] package = new byte[] { 0x68, 0x52, 0x00, 0x01, 0x00, 0x00, 0x00, 0x00, 0x68, 0x24, 0x00, 0x24, 0x16 };
            // Thirteen bytes give 13 digit pairs and 12 spaces, with no separator left at the end.
            Assert.AreEqual("68 52 00 01 00 00 00 00 68 24 00 24 16", TPackageHandler.ChangeArryToStringUseSeparator(package, ' '));
            // An empty package gives an empty string.
            Assert.AreEqual("", TPackageHandler.ChangeArryToStringUseSeparator(new byte[0], ' '));
        }

        [Test]
        public void test_ChangeArryToStringNoSeparator()
        {
            byte[] package = new byte[] { 0x68, 0x52, 0x00, 0x01, 0x00, 0x00, 0x00, 0x00, 0x68, 0x24, 0x00, 0x24, 0x16 };
            // Zero bytes keep both digits, so 0x00 prints as 00 and the string is exactly twice
            // the byte count, 26 characters.
            Assert.AreEqual("68520001000000006824002416", TPackageHandler.ChangeArryToStringNoSeparator(package));
        }

        [Test]
        public void test_AppointedPackageFilter()
        {
            int count = -1;
            // The other packages also begin 0x68 0x52, so partial matches must fail and reset
            // without being counted. other shares the first five bytes of target until 0x40
            // differs, and shortPackage and tinyPackage match three bytes before 0x68 differs.
            byte[] target = new byte[] { 0x68, 0x52, 0x00, 0x01, 0x00, 0x00, 0x00, 0x00, 0x68, 0x24, 0x00, 0x24, 0x16 };
            byte[] other = new byte[] { 0x68, 0x52, 0x00, 0x01, 0x00, 0x40, 0x00, 0x68, 0x21, 0x03, 0x00, 0x10, 0x48, 0x88, 0x04, 0x16 };
            byte[] shortPackage = new byte[] { 0x68, 0x52, 0x00, 0x68, 0x24, 0x00, 0x24, 0x16 };
            byte[] tinyPackage = new byte[] { 0x68, 0x52, 0x00, 0x68, 0x16 };

            ArrayList list = new ArrayList();
            list.Add(shortPackage);
            list.Add(shortPackage);
            list.Add(target);
            list.Add(other);
            list.Add(target);
            list.Add(tinyPackage);
            list.Add(target);
            list.Add(target);
            list.Add(tinyPackage);
            byte[] source = TPackageHandler.Concatenate(list);

            count = TPackageHandler.AppointedPackageFilter(source, target, false);
            // The four copies of target in the list give 4.
            Assert.AreEqual(4, count);
        }

        [Test]
        public void test_AppointedPackageFilter_Edges()
        {
            byte[] target = new byte[] { 0x68, 0x16 };
            // The stream ends in the first byte of a package: nothing is read past its end.
            Assert.AreEqual(0, TPackageHandler.AppointedPackageFilter(new byte[] { 0x00, 0x00, 0x68 }, target, false));
            // The stream is exactly one package.
            Assert.AreEqual(1, TPackageHandler.AppointedPackageFilter(new byte[] { 0x68, 0x16 }, target, false));
            // Matches do not overlap, so six equal bytes hold three two-byte packages.
            byte[] same = new byte[] { 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA };
            Assert.AreEqual(3, TPackageHandler.AppointedPackageFilter(same, new byte[] { 0xAA, 0xAA }, false));
        }

        [Test]
        public void test_Compare()
        {
            // The shorter package is smaller whatever its bytes; equal lengths compare byte by byte.
            Assert.AreEqual(-1, TPackageHandler.Compare(new byte[] { 0xFF }, new byte[] { 0x00, 0x00 }));
            Assert.AreEqual(1, TPackageHandler.Compare(new byte[] { 0x68, 0x17 }, new byte[] { 0x68, 0x16 }));
            Assert.AreEqual(-1, TPackageHandler.Compare(new byte[] { 0x16, 0x68 }, new byte[] { 0x68, 0x16 }));
            Assert.AreEqual(0, TPackageHandler.Compare(new byte[] { 0x68, 0x16 }, new byte[] { 0x68, 0x16 }));
        }

        [Test]
        public void test_PackageHandler_EqualsAndIndexer()
        {
            TPackageHandler package = new TPackageHandler(0x68, 0x16);
            // A package built from a params list and one built from an array holding the same
            // bytes are equal.
            Assert.IsTrue(package.Equals(new TPackageHandler(new byte[] { 0x68, 0x16 })));
            Assert.IsFalse(package.Equals(new TPackageHandler(0x68, 0x17)));
            Assert.IsFalse(package.Equals(new byte[] { 0x68, 0x16 }));
            // Hashtable looks a key up by GetHashCode and then Equals, so a separate instance with
            // the same bytes finds the stored value. Both instances hash to 5168.
            Hashtable table = new Hashtable();
            table[package] = "heartbeat";
            Assert.AreEqual("heartbeat", table[new TPackageHandler(new byte[] { 0x68, 0x16 })]);

            package[1] = 0x17;
            // The indexer wrote into the stored array, so the read sees the new byte.
            Assert.AreEqual(0x17, package[1]);
            // Length is 2, so index 2 is out of range.
            Assert.Throws<System.IndexOutOfRangeException>(() => { byte b = package[2]; });
            Assert.Throws<System.IndexOutOfRangeException>(() => package[-1] = 0x00);
        }

        [Test]
        public void test_ConvertBytesToLongInteger()
        {
            // 0x01 0x68 read as hex 0168 = 256 + 104 = 360.
            long expected1 = 360;
            byte[] bytes = new byte[] { 0x01, 0x68 };
            Assert.AreEqual(expected1, TPackageHandler.ConvertBytesToLongInteger(bytes));

            long expected2 = 1;
            bytes = new byte[] { 0x01 };
            Assert.AreEqual(expected2, TPackageHandler.ConvertBytesToLongInteger(bytes));

            // 0x330168 = 51 × 65536 + 360 = 3342696.
            long expected3 = 3342696;
            bytes = new byte[] { 0x33, 0x01, 0x68 };
            Assert.AreEqual(expected3, TPackageHandler.ConvertBytesToLongInteger(bytes));

            // 0x3334FF = 3342336 + 13567 = 3355903.
            long expected4 = 3355903;
            bytes = new byte[] { 0x33, 0x34, 0xFF };
            Assert.AreEqual(expected4, TPackageHandler.ConvertBytesToLongInteger(bytes));

            // 0x02665050 = 33554432 + 6684672 + 20560 = 40259664.
            long expected5 = 40259664;
            bytes = new byte[] { 0x02, 0x66, 0x50, 0x50 };
            Assert.AreEqual(expected5, TPackageHandler.ConvertBytesToLongInteger(bytes));
        }

        [Test]
        public void test_ConvertLongIntegerToBytes()
        {
            // Zero is the one value that returns a single 0x00 byte rather than an array stripped
            // to nothing.
            byte[] expected = new byte[] { 0x00 };
            Assert.AreEqual(expected, TPackageHandler.ConvertLongIntegerToBytes(0));

            expected = new byte[] { 0xFF };
            Assert.AreEqual(expected, TPackageHandler.ConvertLongIntegerToBytes(255));

            // 360 = 0x0168. The six leading zero bytes are dropped, leaving 01 68.
            expected = new byte[] { 0x01, 0x68 };
            Assert.AreEqual(expected, TPackageHandler.ConvertLongIntegerToBytes(360));

            expected = new byte[] { 0xFF, 0xFF };
            Assert.AreEqual(expected, TPackageHandler.ConvertLongIntegerToBytes(65535));

            // 20249 = 79 × 256 + 25 = 0x4F19.
            expected = new byte[] { 0x4F, 0x19 };
            Assert.AreEqual(expected, TPackageHandler.ConvertLongIntegerToBytes(20249));

            // 2^40 − 1 fills exactly five bytes, and 78187493530 = 0x123456789A.
            Assert.AreEqual(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, TPackageHandler.ConvertLongIntegerToBytes(1099511627775));
            Assert.AreEqual(new byte[] { 0x12, 0x34, 0x56, 0x78, 0x9A }, TPackageHandler.ConvertLongIntegerToBytes(78187493530));

            // 302011904 = 0x12005600. Only leading zeros are removed, so the inner and trailing
            // 0x00 stay.
            expected = new byte[] { 0x12, 0x00, 0x56, 0x00 };
            Assert.AreEqual(expected, TPackageHandler.ConvertLongIntegerToBytes(302011904));
        }

        [Test]
        public void test_CutBytes()
        {
            // Slices are taken from index 0 and from index 1, each with lengths 1 and 2.
            byte[] package = new byte[] { 0x01, 0xC1, 0xC2, 0xC3, 0xD1, 0xE1, 0xE2 };

            byte[] expected = new byte[] { 0x01 };
            Assert.AreEqual(expected, TPackageHandler.CutBytes(package, 0, 1));

            expected = new byte[] { 0x01, 0xC1 };
            Assert.AreEqual(expected, TPackageHandler.CutBytes(package, 0, 2));

            expected = new byte[] { 0xC1 };
            Assert.AreEqual(expected, TPackageHandler.CutBytes(package, 1, 1));

            expected = new byte[] { 0xC1, 0xC2 };
            Assert.AreEqual(expected, TPackageHandler.CutBytes(package, 1, 2));
        }
    }
}
