// Offer loader state.
public enum OfferState
{
    LoadConfig,
    CheckConfig,
    Completed
}
