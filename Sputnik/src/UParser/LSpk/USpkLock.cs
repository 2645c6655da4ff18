using System;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.LBinary;
using Sputnik.LEngine;

namespace Sputnik.UParser.LSpk
{
    /// <summary>
    /// Lock statement: runs its body while holding a monitor picked by a lower-cased name, so
    /// blocks with the same name in different threads run one at a time.
    /// </summary>
    public class USpkLock : USpkComputable
    {
        public USpkStaticStringLiteral Name;

        public USpkComputableList ComputableList;

        public string LockName;

        [Rule("<Normal Stm> ::= ~Lock ~'(' StaticStringLiteral ~')' <Then Stm>")]
        public USpkLock(USpkStaticStringLiteral name, USpkComputable decls)
        {
            this.Name = name;
            this.ComputableList = USpkComputableList.Parse(decls);
            this.Init();
        }

        public USpkLock()
        {
            this.Name = null;
            this.ComputableList = new USpkComputableList();
            this.Init();
        }

        public override IToken Token
        {
            get
            {
                return this;
            }
        }

        public override USpkComputableType Type
        {
            get
            {
                return USpkComputableType.Generic;
            }
        }

        public void Init()
        {
            // Names are compared lower-cased; a node with no name uses the empty string as its
            // key.
            this.LockName = (this.Name != null) ? this.Name.Value.ToLower() : "";
        }

        public override void Execute(UStack stack)
        {
            // The lock object is created the first time the name is used and shared through
            // ThreadLocks with every later user of the same name. The table is only touched under
            // its own monitor, and the entry is kept: removing it while another thread waits on
            // the object would let a third thread create a new object and enter alongside.
            object @object;
            lock (stack.Spk.ThreadLocks)
            {
                if (!stack.Spk.ThreadLocks.KeyExists(this.LockName))
                {
                    stack.Spk.ThreadLocks.Set(this.LockName, new USv(new UOv(new object())));
                }
                @object = stack.Spk.ThreadLocks.Get(this.LockName).GetObject().Object();
            }
            lock (@object)
            {
                stack.Spk.Execute(stack, this.ComputableList);
            }
        }

        public override void Serialize(UByteBuffer stream)
        {
            // Name is written first and read back first in Unserialize; Init is then run again so
            // LockName matches the loaded name.
            stream.AppendPBinaryN(this.Name.ToBinary());
            this.ComputableList.Serialize(stream);
        }

        public override void Unserialize(UByteBuffer stream)
        {
            this.Name = USpkComputable.FromBinary<USpkStaticStringLiteral>(stream.ReadPBinaryN());
            this.ComputableList.Unserialize(stream);
            this.Init();
        }

    }
}
