"""Stand-in for break.com, as the Break extension reads it: a video page (/video/{slug}-{id}) whose
meta tags give the embed address, title and description, the embed page (/embed/{id}) whose
embedVars hold the media address, the media, and the search (/findall/?q=...)."""
import html
from server import site, catalogue, reply, media, matching

VIDEOS = catalogue('break')
VIDEOS += [
    {'id': '2794341', 'slug': 'skateboard-stair-fail', 'title': 'Skateboard Stair Fail',
     'description': 'Twelve stairs were two too many.'},
    {'id': '2794342', 'slug': 'goat-on-a-trampoline', 'title': 'Goat on a Trampoline',
     'description': 'The goat refuses to stop bouncing.'},
    {'id': '2794343', 'slug': 'bike-jump-fail', 'title': 'Bike Jump Fail',
     'description': 'The ramp was steeper than it looked.'},
]


def path(v):
    return '/video/%s-%s' % (v['slug'], v['id'])


def page(v):
    e = html.escape
    return reply('<html><head><title>%s | Break.com</title>\n'
                 '<meta name="description" content="%s">\n'
                 '<meta name="embed_video_url" content="http://www.break.com/embed/%s">\n'
                 '<meta name="embed_video_title" content="%s">\n'
                 '</head><body></body></html>' % (e(v['title']), e(v['description']), v['id'], e(v['title'])))


def embed(v):
    return reply('<html><body><div id="player"></div>\n<script type="text/javascript">\n'
                 'var embedVars = {"contentId":"%s","videoUri":"http://www.break.com/media/%s.mp4"}\n'
                 '</script></body></html>' % (v['id'], v['id']))


def search(query):
    items = ''.join('<li><h1><a href="http://www.break.com%s">%s</a></h1></li>\n' % (path(v), html.escape(v['title']))
                    for v in matching(VIDEOS, query))
    return reply('<html><body><ul class="results">\n%s</ul></body></html>' % items)


@site('break.com', 'www.break.com')
def breakcom(req):
    if req.path == '/findall/':
        return search(req.query.get('q'))
    for v in VIDEOS:
        if req.path == path(v):
            return page(v)
        if req.path == '/embed/' + v['id']:
            return embed(v)
        if req.path == '/media/%s.mp4' % v['id']:
            return media('break-' + v['id'], 'mp4')
    return None
