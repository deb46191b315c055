/// <summary>
/// Declares three named constants, Steal, Dynamite and StealInventory, with default underlying
/// values 0, 1 and 2.
/// </summary>
public enum Crimes { Steal, Dynamite, StealInventory }
