/*
 * How hard the sorting minigame is: Easy during its tutorial step, where the right bin bounces
 * while an item is dragged, Difficult otherwise.
 */
public enum SortMode
{
    Easy,
    Difficult,
}
