namespace RFPV3.GUI.PropertyGridComponent
{
    /// <summary>The same editor for the boundary setting file (.rpd).</summary>
    public class RpdFileNameEditor : KeyFileNameEditor
    {
        protected override string Filter => "Boundary setting files (*.rpd)|*.rpd|All files (*.*)|*.*";
    }
}
