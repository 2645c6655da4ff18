namespace A {
	public sealed class ZKK {
		public JKK Y;
		public uint cyn;

		public ZKK(JKK client, uint id) {
			Y = client;
			cyn = id;
		}
	}
}
