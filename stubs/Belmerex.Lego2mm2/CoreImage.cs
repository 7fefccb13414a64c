// Stand-in for Belmerex.Lego2mm2.CoreImage, part of the programming device library (errors, wireless addresses, physical layouts, images).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.MediumDescriptions;

namespace Belmerex.Lego2mm2
{
    /// <summary>A raw memory image of a chip, read from or written to a file.</summary>
    public class CoreImage
    {
        public CoreImage() { }
        public CoreImage(int coreVersion, int bytesPerCrc) { }
        public int ChipVersion { get; set; }
        public byte[] Data { get; private set; } = new byte[0];
        public void SetData(byte[] data) => Data = data;
        public void Import(string fileName) => Data = File.ReadAllBytes(fileName);
        public void ExportToFile(string fileName) => File.WriteAllBytes(fileName, Data);
    }
}
