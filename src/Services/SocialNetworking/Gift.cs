/*
 * Plain data pairing a gift type with a count; the empty constructor keeps defaults.
 */
namespace TelneDor.Services.SocialNetworking{
    public class Gift {
		public GiftType GiftType;
		public int Count;
		public Gift(GiftType giftType, int count)
		{
			this.GiftType = giftType;
			Count = count;
		}
        public Gift() { }
	}
}
