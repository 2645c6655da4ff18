namespace A {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                return EER.Y.Invoke();
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return GER.Y.Invoke();
            }
            set {
                UER.Y.Invoke(value);
            }
        }
        
        internal static System.Drawing.Bitmap AboutBanner {
            get {
                return PER.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap add_smiley {
            get {
                return VER.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap add_smiley_pack {
            get {
                return OER.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap add_smiley_set {
            get {
                return XER.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap admin_ext {
            get {
                return YGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap admin_ext_invisible {
            get {
                return KGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap admin_file_types {
            get {
                return MGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap AlignTableCellMiddleCenterHS {
            get {
                return JGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap AlignTableCellMiddleLeftJustHS {
            get {
                return LGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap AlignTableCellMiddleRightHS {
            get {
                return TGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap art_open_child {
            get {
                return DGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap art_open_next {
            get {
                return RGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap art_open_parent {
            get {
                return CGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap art_open_previous {
            get {
                return ZGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap article_share {
            get {
                return BGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap article_unread {
            get {
                return SGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap article_unread_child {
            get {
                return NGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap away_user {
            get {
                return WGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ban {
            get {
                return IGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap bookmark_dupe {
            get {
                return AGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap bookmark_file {
            get {
                return FGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap category_unread {
            get {
                return QGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap channel_active {
            get {
                return HGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap channel_disabled {
            get {
                return EGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap chat {
            get {
                return GGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap chat_new {
            get {
                return UGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap coffee_cup {
            get {
                return PGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap copy_account {
            get {
                return VGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap down {
            get {
                return OGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap download {
            get {
                return XGR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap download_block {
            get {
                return YUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap download_blocked_user {
            get {
                return KUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap drop_here {
            get {
                return MUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap dropbox {
            get {
                return JUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap duplicate_tracker {
            get {
                return LUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap edit_password {
            get {
                return TUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap edit_smiley_buttons_off {
            get {
                return DUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap edit_smiley_buttons_on {
            get {
                return RUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap edit_smiley_pack {
            get {
                return CUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap edit_smiley_set {
            get {
                return ZUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap edit_tracker {
            get {
                return BUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap encryption_off {
            get {
                return SUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap encryption_on {
            get {
                return NUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap encryption_status {
            get {
                return WUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_ai {
            get {
                return IUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_css {
            get {
                return AUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_dat {
            get {
                return FUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_dll {
            get {
                return QUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_dll1 {
            get {
                return HUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_doc {
            get {
                return EUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_dotx {
            get {
                return GUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_dwg {
            get {
                return UUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_eps {
            get {
                return PUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_ics {
            get {
                return VUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_iso {
            get {
                return OUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_iso1 {
            get {
                return XUR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_js {
            get {
                return YPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_key {
            get {
                return KPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_less {
            get {
                return MPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_odf {
            get {
                return JPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_ods {
            get {
                return LPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_odt {
            get {
                return TPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_otp {
            get {
                return DPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_ots {
            get {
                return RPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_ott {
            get {
                return CPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_par2 {
            get {
                return ZPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_par21 {
            get {
                return BPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_pdf {
            get {
                return SPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_php {
            get {
                return NPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_ppt {
            get {
                return WPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_py {
            get {
                return IPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_rar {
            get {
                return APR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_rar1 {
            get {
                return FPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_rar2 {
            get {
                return QPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_sass {
            get {
                return HPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_scss {
            get {
                return EPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_sql {
            get {
                return GPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_tga {
            get {
                return UPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_tgz {
            get {
                return PPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_xls {
            get {
                return VPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_xlsx {
            get {
                return OPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_xml {
            get {
                return XPR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ext_yml {
            get {
                return YVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap file_share {
            get {
                return KVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap FindHS {
            get {
                return MVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap FindNextHS {
            get {
                return JVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap folder_access {
            get {
                return LVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap folder_access_duplicate {
            get {
                return TVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap folder_access_new {
            get {
                return DVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap folder_alias {
            get {
                return RVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap folder_audio {
            get {
                return CVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap folder_pictures {
            get {
                return ZVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap folder_videos {
            get {
                return BVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_1000 {
            get {
                return SVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_1001 {
            get {
                return NVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_1002 {
            get {
                return WVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_1003 {
            get {
                return IVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_1250 {
            get {
                return AVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_1251 {
            get {
                return FVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_128 {
            get {
                return QVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_129 {
            get {
                return HVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_130 {
            get {
                return EVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_131 {
            get {
                return GVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_132 {
            get {
                return UVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_133 {
            get {
                return PVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_134 {
            get {
                return VVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_135 {
            get {
                return OVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_136 {
            get {
                return XVR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_137 {
            get {
                return YOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_138 {
            get {
                return KOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_139 {
            get {
                return MOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_140 {
            get {
                return JOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_14068 {
            get {
                return LOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_14069 {
            get {
                return TOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_14070 {
            get {
                return DOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_14071 {
            get {
                return ROR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_14072 {
            get {
                return COR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_141 {
            get {
                return ZOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_142 {
            get {
                return BOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_143 {
            get {
                return SOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_144 {
            get {
                return NOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_145 {
            get {
                return WOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_146 {
            get {
                return IOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_147 {
            get {
                return AOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_148 {
            get {
                return FOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_149 {
            get {
                return QOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_150 {
            get {
                return HOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_151 {
            get {
                return EOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_152 {
            get {
                return GOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_153 {
            get {
                return UOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_154 {
            get {
                return POR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_155 {
            get {
                return VOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_156 {
            get {
                return OOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_157 {
            get {
                return XOR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_158 {
            get {
                return YXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_159 {
            get {
                return KXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_160 {
            get {
                return MXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_161 {
            get {
                return JXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_162 {
            get {
                return LXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_163 {
            get {
                return TXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_164 {
            get {
                return DXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_165 {
            get {
                return RXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_166 {
            get {
                return CXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_167 {
            get {
                return ZXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_168 {
            get {
                return BXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_169 {
            get {
                return SXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_170 {
            get {
                return NXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_171 {
            get {
                return WXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_172 {
            get {
                return IXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_173 {
            get {
                return AXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_174 {
            get {
                return FXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_175 {
            get {
                return QXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_176 {
            get {
                return HXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_177 {
            get {
                return EXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_178 {
            get {
                return GXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_179 {
            get {
                return UXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_180 {
            get {
                return PXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_181 {
            get {
                return VXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_182 {
            get {
                return OXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_183 {
            get {
                return XXR.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_184 {
            get {
                return YYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_185 {
            get {
                return KYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_186 {
            get {
                return MYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_187 {
            get {
                return JYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_188 {
            get {
                return LYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_189 {
            get {
                return TYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_190 {
            get {
                return DYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_191 {
            get {
                return RYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_192 {
            get {
                return CYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_193 {
            get {
                return ZYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_194 {
            get {
                return BYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_195 {
            get {
                return SYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_196 {
            get {
                return NYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_1968 {
            get {
                return WYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_1969 {
            get {
                return IYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_197 {
            get {
                return AYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_198 {
            get {
                return FYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_199 {
            get {
                return QYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_200 {
            get {
                return HYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2000 {
            get {
                return EYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_20000 {
            get {
                return GYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2001 {
            get {
                return UYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2002 {
            get {
                return PYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2003 {
            get {
                return VYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2004 {
            get {
                return OYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2006 {
            get {
                return XYC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2007 {
            get {
                return YKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2008 {
            get {
                return KKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2009 {
            get {
                return MKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_201 {
            get {
                return JKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2010 {
            get {
                return LKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2011 {
            get {
                return TKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2012 {
            get {
                return DKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2013 {
            get {
                return RKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2014 {
            get {
                return CKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2015 {
            get {
                return ZKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2016 {
            get {
                return BKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2017 {
            get {
                return SKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2018 {
            get {
                return NKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2019 {
            get {
                return WKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_202 {
            get {
                return IKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2020 {
            get {
                return AKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2021 {
            get {
                return FKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2022 {
            get {
                return QKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2023 {
            get {
                return HKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2024 {
            get {
                return EKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2025 {
            get {
                return GKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2026 {
            get {
                return UKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2027 {
            get {
                return PKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2028 {
            get {
                return VKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2029 {
            get {
                return OKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_203 {
            get {
                return XKC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2030 {
            get {
                return YMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2031 {
            get {
                return KMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2032 {
            get {
                return MMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2033 {
            get {
                return JMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2034 {
            get {
                return LMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2035 {
            get {
                return TMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2036 {
            get {
                return DMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2037 {
            get {
                return RMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2038 {
            get {
                return CMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_204 {
            get {
                return ZMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2040 {
            get {
                return BMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2041 {
            get {
                return SMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2042 {
            get {
                return NMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2043 {
            get {
                return WMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2044 {
            get {
                return IMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2045 {
            get {
                return AMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2046 {
            get {
                return FMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2047 {
            get {
                return QMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2048 {
            get {
                return HMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2049 {
            get {
                return EMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_205 {
            get {
                return GMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2050 {
            get {
                return UMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2051 {
            get {
                return PMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2052 {
            get {
                return VMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2053 {
            get {
                return OMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2054 {
            get {
                return XMC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2055 {
            get {
                return YJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2056 {
            get {
                return KJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2057 {
            get {
                return MJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2058 {
            get {
                return JJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2059 {
            get {
                return LJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_206 {
            get {
                return TJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2060 {
            get {
                return DJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2061 {
            get {
                return RJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2062 {
            get {
                return CJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2063 {
            get {
                return ZJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2064 {
            get {
                return BJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2065 {
            get {
                return SJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2066 {
            get {
                return NJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2067 {
            get {
                return WJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_207 {
            get {
                return IJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2070 {
            get {
                return AJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2071 {
            get {
                return FJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2072 {
            get {
                return QJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2073 {
            get {
                return HJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2075 {
            get {
                return EJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2079 {
            get {
                return GJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_208 {
            get {
                return UJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_209 {
            get {
                return PJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2098 {
            get {
                return VJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_210 {
            get {
                return OJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2100 {
            get {
                return XJC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2101 {
            get {
                return YLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2102 {
            get {
                return KLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2103 {
            get {
                return MLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2104 {
            get {
                return JLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2105 {
            get {
                return LLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2106 {
            get {
                return TLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2107 {
            get {
                return DLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2108 {
            get {
                return RLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2109 {
            get {
                return CLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_211 {
            get {
                return ZLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2110 {
            get {
                return BLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2112 {
            get {
                return SLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2113 {
            get {
                return NLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2115 {
            get {
                return WLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2116 {
            get {
                return ILC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2117 {
            get {
                return ALC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2118 {
            get {
                return FLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2119 {
            get {
                return QLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_212 {
            get {
                return HLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2120 {
            get {
                return ELC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2121 {
            get {
                return GLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2122 {
            get {
                return ULC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2123 {
            get {
                return PLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2124 {
            get {
                return VLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2125 {
            get {
                return OLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2126 {
            get {
                return XLC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_213 {
            get {
                return YTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_214 {
            get {
                return KTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_215 {
            get {
                return MTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_216 {
            get {
                return JTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_217 {
            get {
                return LTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_218 {
            get {
                return TTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_219 {
            get {
                return DTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_220 {
            get {
                return RTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_221 {
            get {
                return CTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_222 {
            get {
                return ZTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2222 {
            get {
                return BTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2223 {
            get {
                return STC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_223 {
            get {
                return NTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_224 {
            get {
                return WTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_225 {
            get {
                return ITC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_226 {
            get {
                return ATC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_227 {
            get {
                return FTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_230 {
            get {
                return QTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_231 {
            get {
                return HTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_232 {
            get {
                return ETC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_233 {
            get {
                return GTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_234 {
            get {
                return UTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_235 {
            get {
                return PTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_236 {
            get {
                return VTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_237 {
            get {
                return OTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_238 {
            get {
                return XTC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_239 {
            get {
                return YDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_240 {
            get {
                return KDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2400 {
            get {
                return MDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2401 {
            get {
                return JDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2402 {
            get {
                return LDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2403 {
            get {
                return TDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2404 {
            get {
                return DDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_241 {
            get {
                return RDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_242 {
            get {
                return CDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_243 {
            get {
                return ZDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_244 {
            get {
                return BDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_245 {
            get {
                return SDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_246 {
            get {
                return NDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_247 {
            get {
                return WDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_250 {
            get {
                return IDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2500 {
            get {
                return ADC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2501 {
            get {
                return FDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2502 {
            get {
                return QDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2503 {
            get {
                return HDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2504 {
            get {
                return EDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2505 {
            get {
                return GDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2506 {
            get {
                return UDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2507 {
            get {
                return PDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_251 {
            get {
                return VDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_252 {
            get {
                return ODC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2528 {
            get {
                return XDC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2529 {
            get {
                return YRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_253 {
            get {
                return KRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2530 {
            get {
                return MRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2531 {
            get {
                return JRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2532 {
            get {
                return LRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2533 {
            get {
                return TRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2534 {
            get {
                return DRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2535 {
            get {
                return RRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2536 {
            get {
                return CRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2537 {
            get {
                return ZRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2538 {
            get {
                return BRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2539 {
            get {
                return SRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2540 {
            get {
                return NRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2541 {
            get {
                return WRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2542 {
            get {
                return IRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2543 {
            get {
                return ARC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2544 {
            get {
                return FRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2545 {
            get {
                return QRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2546 {
            get {
                return HRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2547 {
            get {
                return ERC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2548 {
            get {
                return GRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2549 {
            get {
                return URC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2550 {
            get {
                return PRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2551 {
            get {
                return VRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2552 {
            get {
                return ORC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2553 {
            get {
                return XRC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2554 {
            get {
                return YCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2555 {
            get {
                return KCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2556 {
            get {
                return MCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2557 {
            get {
                return JCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2558 {
            get {
                return LCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2559 {
            get {
                return TCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2560 {
            get {
                return DCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2561 {
            get {
                return RCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2562 {
            get {
                return CCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2563 {
            get {
                return ZCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2564 {
            get {
                return BCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2565 {
            get {
                return SCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2566 {
            get {
                return NCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2567 {
            get {
                return WCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2568 {
            get {
                return ICC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2569 {
            get {
                return ACC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2570 {
            get {
                return FCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2571 {
            get {
                return QCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2572 {
            get {
                return HCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2573 {
            get {
                return ECC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2574 {
            get {
                return GCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2575 {
            get {
                return UCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2576 {
            get {
                return PCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2577 {
            get {
                return VCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2578 {
            get {
                return OCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2579 {
            get {
                return XCC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2580 {
            get {
                return YZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2581 {
            get {
                return KZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2582 {
            get {
                return MZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2583 {
            get {
                return JZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2584 {
            get {
                return LZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2585 {
            get {
                return TZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2586 {
            get {
                return DZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2587 {
            get {
                return RZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2588 {
            get {
                return CZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2589 {
            get {
                return ZZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2590 {
            get {
                return BZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2591 {
            get {
                return SZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2592 {
            get {
                return NZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2593 {
            get {
                return WZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2594 {
            get {
                return IZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2595 {
            get {
                return AZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2596 {
            get {
                return FZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2597 {
            get {
                return QZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2598 {
            get {
                return HZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2599 {
            get {
                return EZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2600 {
            get {
                return GZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_276 {
            get {
                return UZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_277 {
            get {
                return PZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_278 {
            get {
                return VZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_2818 {
            get {
                return OZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_30000 {
            get {
                return XZC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_31337 {
            get {
                return YBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_3394 {
            get {
                return KBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_3395 {
            get {
                return MBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_400 {
            get {
                return JBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4000 {
            get {
                return LBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4001 {
            get {
                return TBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4002 {
            get {
                return DBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4003 {
            get {
                return RBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4004 {
            get {
                return CBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4005 {
            get {
                return ZBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4006 {
            get {
                return BBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4007 {
            get {
                return SBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4008 {
            get {
                return NBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4009 {
            get {
                return WBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_401 {
            get {
                return IBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4010 {
            get {
                return ABC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4011 {
            get {
                return FBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4012 {
            get {
                return QBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4013 {
            get {
                return HBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4014 {
            get {
                return EBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4015 {
            get {
                return GBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4016 {
            get {
                return UBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4017 {
            get {
                return PBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4018 {
            get {
                return VBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4019 {
            get {
                return OBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_402 {
            get {
                return XBC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4020 {
            get {
                return YSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4021 {
            get {
                return KSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4022 {
            get {
                return MSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4023 {
            get {
                return JSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4024 {
            get {
                return LSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4025 {
            get {
                return TSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4026 {
            get {
                return DSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4027 {
            get {
                return RSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4028 {
            get {
                return CSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4029 {
            get {
                return ZSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_403 {
            get {
                return BSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4030 {
            get {
                return SSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4031 {
            get {
                return NSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4032 {
            get {
                return WSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4033 {
            get {
                return ISC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4034 {
            get {
                return ASC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4035 {
            get {
                return FSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4036 {
            get {
                return QSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4037 {
            get {
                return HSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4038 {
            get {
                return ESC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4039 {
            get {
                return GSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_404 {
            get {
                return USC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4040 {
            get {
                return PSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4041 {
            get {
                return VSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4042 {
            get {
                return OSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4043 {
            get {
                return XSC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4044 {
            get {
                return YNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4045 {
            get {
                return KNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4046 {
            get {
                return MNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4047 {
            get {
                return JNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4048 {
            get {
                return LNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4049 {
            get {
                return TNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_405 {
            get {
                return DNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4050 {
            get {
                return RNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4051 {
            get {
                return CNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4052 {
            get {
                return ZNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4053 {
            get {
                return BNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4054 {
            get {
                return SNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4055 {
            get {
                return NNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4056 {
            get {
                return WNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4057 {
            get {
                return INC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4058 {
            get {
                return ANC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4059 {
            get {
                return FNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_406 {
            get {
                return QNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4060 {
            get {
                return HNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4061 {
            get {
                return ENC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4062 {
            get {
                return GNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4063 {
            get {
                return UNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4064 {
            get {
                return PNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4065 {
            get {
                return VNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4066 {
            get {
                return ONC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4067 {
            get {
                return XNC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4068 {
            get {
                return YWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4069 {
            get {
                return KWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_407 {
            get {
                return MWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4070 {
            get {
                return JWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4071 {
            get {
                return LWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4072 {
            get {
                return TWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4073 {
            get {
                return DWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4074 {
            get {
                return RWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4075 {
            get {
                return CWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4076 {
            get {
                return ZWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4077 {
            get {
                return BWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4078 {
            get {
                return SWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4079 {
            get {
                return NWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_408 {
            get {
                return WWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4080 {
            get {
                return IWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4081 {
            get {
                return AWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4082 {
            get {
                return FWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4083 {
            get {
                return QWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4084 {
            get {
                return HWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4085 {
            get {
                return EWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4086 {
            get {
                return GWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4087 {
            get {
                return UWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4088 {
            get {
                return PWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4089 {
            get {
                return VWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_409 {
            get {
                return OWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4090 {
            get {
                return XWC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4091 {
            get {
                return YIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4092 {
            get {
                return KIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4093 {
            get {
                return MIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4094 {
            get {
                return JIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4095 {
            get {
                return LIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4096 {
            get {
                return TIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4097 {
            get {
                return DIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4098 {
            get {
                return RIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4099 {
            get {
                return CIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_410 {
            get {
                return ZIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4100 {
            get {
                return BIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4101 {
            get {
                return SIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4102 {
            get {
                return NIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4103 {
            get {
                return WIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4104 {
            get {
                return IIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4105 {
            get {
                return AIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4106 {
            get {
                return FIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4107 {
            get {
                return QIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4108 {
            get {
                return HIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4109 {
            get {
                return EIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_411 {
            get {
                return GIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4110 {
            get {
                return UIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4111 {
            get {
                return PIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4112 {
            get {
                return VIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4113 {
            get {
                return OIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4114 {
            get {
                return XIC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4115 {
            get {
                return YAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4116 {
            get {
                return KAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4117 {
            get {
                return MAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4118 {
            get {
                return JAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4119 {
            get {
                return LAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_412 {
            get {
                return TAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4120 {
            get {
                return DAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4121 {
            get {
                return RAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4122 {
            get {
                return CAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4123 {
            get {
                return ZAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4124 {
            get {
                return BAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4125 {
            get {
                return SAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4126 {
            get {
                return NAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4127 {
            get {
                return WAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4128 {
            get {
                return IAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4129 {
            get {
                return AAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_413 {
            get {
                return FAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4130 {
            get {
                return QAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4131 {
            get {
                return HAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4132 {
            get {
                return EAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4133 {
            get {
                return GAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4134 {
            get {
                return UAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4135 {
            get {
                return PAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4136 {
            get {
                return VAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4137 {
            get {
                return OAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4138 {
            get {
                return XAC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4139 {
            get {
                return YFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_414 {
            get {
                return KFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4140 {
            get {
                return MFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4141 {
            get {
                return JFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4142 {
            get {
                return LFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4143 {
            get {
                return TFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4144 {
            get {
                return DFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4145 {
            get {
                return RFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4146 {
            get {
                return CFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4147 {
            get {
                return ZFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4148 {
            get {
                return BFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4149 {
            get {
                return SFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_415 {
            get {
                return NFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4150 {
            get {
                return WFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4151 {
            get {
                return IFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4152 {
            get {
                return AFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4153 {
            get {
                return FFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4154 {
            get {
                return QFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4155 {
            get {
                return HFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4156 {
            get {
                return EFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4157 {
            get {
                return GFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4158 {
            get {
                return UFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4159 {
            get {
                return PFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_416 {
            get {
                return VFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4160 {
            get {
                return OFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4161 {
            get {
                return XFC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4162 {
            get {
                return YQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4163 {
            get {
                return KQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4164 {
            get {
                return MQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4165 {
            get {
                return JQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4166 {
            get {
                return LQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4167 {
            get {
                return TQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4168 {
            get {
                return DQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4169 {
            get {
                return RQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_417 {
            get {
                return CQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4170 {
            get {
                return ZQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4171 {
            get {
                return BQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4172 {
            get {
                return SQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4173 {
            get {
                return NQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4174 {
            get {
                return WQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4175 {
            get {
                return IQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4176 {
            get {
                return AQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4177 {
            get {
                return FQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4178 {
            get {
                return QQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4179 {
            get {
                return HQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_418 {
            get {
                return EQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4180 {
            get {
                return GQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4181 {
            get {
                return UQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4182 {
            get {
                return PQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4183 {
            get {
                return VQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4184 {
            get {
                return OQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4185 {
            get {
                return XQC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4186 {
            get {
                return YHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4187 {
            get {
                return KHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4188 {
            get {
                return MHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4189 {
            get {
                return JHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_419 {
            get {
                return LHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4190 {
            get {
                return THC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4191 {
            get {
                return DHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4192 {
            get {
                return RHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4193 {
            get {
                return CHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4194 {
            get {
                return ZHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4195 {
            get {
                return BHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4196 {
            get {
                return SHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4197 {
            get {
                return NHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4198 {
            get {
                return WHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4199 {
            get {
                return IHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_420 {
            get {
                return AHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4200 {
            get {
                return FHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4201 {
            get {
                return QHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4202 {
            get {
                return HHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4203 {
            get {
                return EHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4204 {
            get {
                return GHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4205 {
            get {
                return UHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4206 {
            get {
                return PHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4207 {
            get {
                return VHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4208 {
            get {
                return OHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4209 {
            get {
                return XHC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_421 {
            get {
                return YEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4210 {
            get {
                return KEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4211 {
            get {
                return MEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4212 {
            get {
                return JEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4213 {
            get {
                return LEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4214 {
            get {
                return TEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4215 {
            get {
                return DEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4216 {
            get {
                return REC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4217 {
            get {
                return CEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4218 {
            get {
                return ZEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4219 {
            get {
                return BEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_422 {
            get {
                return SEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4220 {
            get {
                return NEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4221 {
            get {
                return WEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4222 {
            get {
                return IEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4223 {
            get {
                return AEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4224 {
            get {
                return FEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4225 {
            get {
                return QEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4226 {
            get {
                return HEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4227 {
            get {
                return EEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4228 {
            get {
                return GEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4229 {
            get {
                return UEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_423 {
            get {
                return PEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4230 {
            get {
                return VEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4231 {
            get {
                return OEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4232 {
            get {
                return XEC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4233 {
            get {
                return YGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4234 {
            get {
                return KGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4235 {
            get {
                return MGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4236 {
            get {
                return JGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4238 {
            get {
                return LGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_424 {
            get {
                return TGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4240 {
            get {
                return DGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4241 {
            get {
                return RGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4242 {
            get {
                return CGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4243 {
            get {
                return ZGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4244 {
            get {
                return BGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4245 {
            get {
                return SGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4246 {
            get {
                return NGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4247 {
            get {
                return WGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4248 {
            get {
                return IGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4249 {
            get {
                return AGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_425 {
            get {
                return FGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4250 {
            get {
                return QGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4251 {
            get {
                return HGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4252 {
            get {
                return EGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4253 {
            get {
                return GGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_4254 {
            get {
                return UGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_426 {
            get {
                return PGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_427 {
            get {
                return VGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_428 {
            get {
                return OGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_429 {
            get {
                return XGC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_430 {
            get {
                return YUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_431 {
            get {
                return KUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_432 {
            get {
                return MUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_433 {
            get {
                return JUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_434 {
            get {
                return LUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_500 {
            get {
                return TUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_5998 {
            get {
                return DUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6000 {
            get {
                return RUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6001 {
            get {
                return CUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6002 {
            get {
                return ZUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6003 {
            get {
                return BUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6004 {
            get {
                return SUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6005 {
            get {
                return NUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6008 {
            get {
                return WUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6009 {
            get {
                return IUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6010 {
            get {
                return AUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6011 {
            get {
                return FUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6012 {
            get {
                return QUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6013 {
            get {
                return HUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6014 {
            get {
                return EUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6015 {
            get {
                return GUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6016 {
            get {
                return UUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6017 {
            get {
                return PUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6018 {
            get {
                return VUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6023 {
            get {
                return OUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6025 {
            get {
                return XUC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6026 {
            get {
                return YPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6027 {
            get {
                return KPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6028 {
            get {
                return MPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6029 {
            get {
                return JPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6030 {
            get {
                return LPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6031 {
            get {
                return TPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6032 {
            get {
                return DPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6033 {
            get {
                return RPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6034 {
            get {
                return CPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_6035 {
            get {
                return ZPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Icon_666 {
            get {
                return BPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap IndentHS {
            get {
                return SPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap Info {
            get {
                return NPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap InsertPictureHS {
            get {
                return WPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap join_opt {
            get {
                return IPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap killAllBut {
            get {
                return APC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap killLeft {
            get {
                return FPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap killRight {
            get {
                return QPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap List_BulletsHS {
            get {
                return HPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap mark {
            get {
                return EPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap mark_move {
            get {
                return GPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap message_new {
            get {
                return UPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap message_read {
            get {
                return PPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap message_replied {
            get {
                return VPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap messageman {
            get {
                return OPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap messages {
            get {
                return XPC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap messages_new {
            get {
                return YVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap muted {
            get {
                return KVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap muted_user {
            get {
                return MVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap news {
            get {
                return JVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap news_new {
            get {
                return LVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap next {
            get {
                return TVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap nudge {
            get {
                return DVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap open_downloads {
            get {
                return RVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap OutdentHS {
            get {
                return CVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap password {
            get {
                return ZVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap pitbull_server {
            get {
                return BVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap PitbullFace {
            get {
                return SVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap place_smiley {
            get {
                return NVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap prev {
            get {
                return WVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap private_chat {
            get {
                return IVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap random_password {
            get {
                return AVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap refresh {
            get {
                return FVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap reply_to_message {
            get {
                return QVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap secure {
            get {
                return HVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap secure_signed {
            get {
                return EVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap send_new_message {
            get {
                return GVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap share_clipboard_image {
            get {
                return UVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap share_file {
            get {
                return PVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap share_folder {
            get {
                return VVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap share_image {
            get {
                return OVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap share_smiley_pack {
            get {
                return XVC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap share_smiley_set {
            get {
                return YOC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap sort {
            get {
                return KOC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap sort_this {
            get {
                return MOC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap stop {
            get {
                return JOC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap system_run {
            get {
                return LOC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap trans_active {
            get {
                return TOC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap trans_aggressive {
            get {
                return DOC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap trans_passive {
            get {
                return ROC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap transfers {
            get {
                return COC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap up {
            get {
                return ZOC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap upload {
            get {
                return BOC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap upload_block {
            get {
                return SOC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap upload_blocked_user {
            get {
                return NOC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap upload_folder {
            get {
                return WOC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap upload_image {
            get {
                return IOC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap vault {
            get {
                return AOC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap view_file {
            get {
                return FOC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ZoomIn {
            get {
                return QOC.Y.Invoke();
            }
        }
        
        internal static System.Drawing.Bitmap ZoomOut {
            get {
                return HOC.Y.Invoke();
            }
        }
    }
}
