/// <summary>
/// A class with no members; it declares nothing beyond its name.
/// </summary>
class Hello { }
