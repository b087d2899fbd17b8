namespace CheckSheet
{
    // The check input pages and the round sheets give a new InspectionInput row the id max(inspidid)+1. Each save holds
    // this one lock from that read to its insert, so two saves at the same moment, on any of those pages, never take the same id.
    internal static class InspectionInputId
    {
        public static readonly object Lock = new object();
    }
}
