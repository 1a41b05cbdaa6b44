namespace GARRETRA.MiniGame.PilihMakan2 {
/// <summary>
/// The kind of a food; a character who is not picky eats any food of the kinds it prefers.
/// </summary>
public enum FoodType {
    Sayuran,
    Buah,
    Daging,
    Ikan,
    Biji
}
}
