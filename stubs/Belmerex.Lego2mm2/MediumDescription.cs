// Stand-in for Belmerex.Lego2mm2.MediumDescriptions.MediumDescription, part of the medium descriptions of the programming device library (programming devices and chip interfaces).
using System;
using System.Collections.Generic;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.Connection;

namespace Belmerex.Lego2mm2.MediumDescriptions
{
    public class MediumDescription
    {
        public Chip Chip { get; private set; }
        public Medium Medium { get; private set; }
        public static MediumDescription Create(Chip chip, Medium medium) => new MediumDescription { Chip = chip, Medium = medium };
        public static MediumDescription Create(ProgrammingChip chip, ProgrammingMedium medium) =>
            Create(chip == ProgrammingChip.DA34x ? (Chip)new FusionnEARLink() : new FusionIIC(), medium == ProgrammingMedium.CONNECT_LINK ? new FittingLink() : new Medium(medium));
        public MediumDescription Clone() => Create(Chip?.Clone(), Medium?.Clone());
    }
}
