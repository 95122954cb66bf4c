// Stand-in for the Printer Plugin Pro Unity asset's page scaling choice, written from 005_Zenlanix's
// calls (PrinterStandalone asks for ShrinkToFit).
public enum PrintScaleMode
{
    ShrinkToFit
}
