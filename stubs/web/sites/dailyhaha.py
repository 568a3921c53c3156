"""Stand-in for DailyHaHa (www.dailyhaha.com): video pages whose player names the .flv file (or a
YouTube watch URL), the search form's POST reply (a link to the pictures page, then links to the
matching pages), the pictures page (no player) and the media."""
from html import escape
from server import site, catalogue, reply, media, matching

VIDEOS = catalogue('dailyhaha')
VIDEOS += [
    {'id': 'piano_cat', 'title': 'Cat Plays Piano', 'description': 'A cat and a keyboard.'},
    {'id': 'goat_yell', 'title': 'Goat Yells Back', 'description': 'The goat has opinions.'},
    {'id': 'cat_mirror', 'title': 'Cat Meets Mirror', 'description': 'Who is that cat?', 'youtube': 'dhMirror001'},
    {'id': 'cat_mouse', 'title': 'Cat & Mouse Chase', 'description': 'Round and round the sofa.'},
]
catalogue('youtube').extend({'id': v['youtube'], 'title': v['title'], 'description': v['description']}
                            for v in VIDEOS if 'youtube' in v)


@site('dailyhaha.com', 'www.dailyhaha.com')
def dailyhaha(req):
    if req.path.startswith('/_vids/') and req.path.endswith('.flv'):
        return media('dailyhaha-' + req.path[7:-4], 'flv')
    if req.path == '/pictures/':
        return reply('<html><body><h1>Funny Pictures</h1></body></html>')
    if req.path == '/search/' and req.method == 'POST':
        return reply('<html><body><a href="http://www.dailyhaha.com/pictures/">Pictures</a>%s</body></html>' % ''.join(
            '<p><a href="http://www.dailyhaha.com/_vids/%s.htm">%s</a></p>' % (v['id'], escape(v['title']))
            for v in matching(VIDEOS, req.form.get('searchwords'))))
    v = next((v for v in VIDEOS if req.path == '/_vids/%s.htm' % v['id']), None)
    if v:
        file = ('http://www.youtube.com/watch?v=' + v['youtube'] if 'youtube' in v
                else 'http://www.dailyhaha.com/_vids/%s.flv' % v['id'])
        return reply('<html><head><meta property="og:title" content="%s"><meta name="description" content="%s"></head>'
                     '<body><script>jwplayer("player").setup({ file: "%s", width: 480 });</script></body></html>'
                     % (escape(v['title']), escape(v['description']), file))
