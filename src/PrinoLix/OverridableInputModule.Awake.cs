namespace PrinoLix
{
    public partial class OverridableInputModule
    {
        /// <summary>
        /// The module reads its input from the OverridableInput on its object, added if missing.
        /// </summary>
        private void UseOverridableInput()
        {
            OverridableInput overridableInput = GetComponent<OverridableInput>();
            inputOverride = overridableInput != null ? overridableInput : gameObject.AddComponent<OverridableInput>();
        }
    }
}
